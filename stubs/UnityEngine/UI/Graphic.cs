// Stands in for the Unity engine: UI elements that draw (Graphic, MaskableGraphic); plain data, no drawing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A UI element that would draw: its color, material and raycast flag. CrossFade sets the
	/// end value at once.
	/// </summary>
	public abstract class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;
		public virtual Material material { get; set; }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color c = color;
			c.a = alpha;
			color = c;
		}

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
		}

		public virtual void SetNativeSize()
		{
		}

		public virtual void SetAllDirty()
		{
		}

		public virtual void SetVerticesDirty()
		{
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
		public bool maskable { get; set; } = true;
	}
}
