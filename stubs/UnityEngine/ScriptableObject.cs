// Stands in for the Unity engine: data objects that live outside the scene.
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}
}
