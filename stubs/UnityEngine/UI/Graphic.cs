// Stands in for the Unity engine: UI elements that draw (Graphic); plain data, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that would draw: its color. CrossFadeAlpha sets the end value at once.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		public virtual void SetNativeSize()
		{
		}
	}
}
