// Stands in for the Unity engine: physics, reduced to trigger contacts between colliders.
namespace UnityEngine
{
	public static class Physics
	{
		internal static void Step()
		{
		}
	}
}
