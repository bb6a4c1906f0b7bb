// Stands in for the Unity engine: how a canvas scales to the screen; plain data.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ScaleWithScreenSize,
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight,
		}

		public ScaleMode uiScaleMode { get; set; }
		public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
		public ScreenMatchMode screenMatchMode { get; set; }
		public float matchWidthOrHeight { get; set; }
	}
}
