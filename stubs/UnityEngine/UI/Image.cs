// Stands in for the Unity engine: a UI image; plain data.
namespace UnityEngine.UI
{
	/// <summary>
	/// An image: the sprite it shows and how it fills.
	/// </summary>
	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

		float m_fillAmount = 1f;

		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null)
				rectTransform.sizeDelta = sprite.rect.size;
		}
	}
}
