// Stands in for the Unity engine: navigation. The game names the namespace but calls nothing in it.
namespace UnityEngine.AI
{
	/// <summary>
	/// A navigation agent: no member is called; the class makes the namespace exist.
	/// </summary>
	public class NavMeshAgent : Behaviour
	{
	}
}
