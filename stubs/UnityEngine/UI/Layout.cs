// Stands in for the Unity engine: UI layout and effect components; plain data, nothing is laid out or drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class RectOffset
	{
		public int left { get; set; }
	}

	public class GridLayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
	}

	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
	}
}
