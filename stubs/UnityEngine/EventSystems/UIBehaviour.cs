// Stands in for the Unity engine: the base of the UI components.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// A UI component. Objects that hold one get a RectTransform.
	/// </summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
	}
}
