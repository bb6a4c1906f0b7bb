// Stands in for the Unity engine: a scroll view; plain data.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A scroll view over its content: it keeps the position it is given.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		public float horizontalNormalizedPosition { get; set; }
	}
}
