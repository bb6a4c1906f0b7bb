// Stands in for the Unity engine: a UI image; plain data.
namespace UnityEngine.UI
{
	/// <summary>
	/// An image: the sprite it shows and how it fills.
	/// </summary>
	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple, Sliced, Tiled, Filled,
		}

		public enum FillMethod
		{
			Horizontal, Vertical, Radial90, Radial180, Radial360,
		}

		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return m_overrideSprite ?? sprite; } set { m_overrideSprite = value; } }
		public Type type { get; set; }
		public FillMethod fillMethod { get; set; }
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }
		public bool fillClockwise { get; set; } = true;
		public int fillOrigin { get; set; }
		public bool preserveAspect { get; set; }

		Sprite m_overrideSprite;
		float m_fillAmount = 1f;

		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
				rectTransform.sizeDelta = sprite.rect.size;
		}
	}
}
