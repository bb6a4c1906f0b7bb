// Stands in for the Unity engine: legacy animation; it plays nothing.
namespace UnityEngine
{
	/// <summary>
	/// Legacy animation: a clip told to play is taken as played.
	/// </summary>
	public class Animation : Behaviour
	{
		public bool Play(string animation)
		{
			return true;
		}

		public void Stop()
		{
		}
	}
}
