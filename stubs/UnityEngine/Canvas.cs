// Stands in for the Unity engine: UI canvases and the screen-to-rectangle helpers; plain data, no drawing.
namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceCamera,
	}

	/// <summary>
	/// A canvas: how its UI would be drawn and in which order among the canvases.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public float scaleFactor { get; set; } = 1f;
	}

	public static class RectTransformUtility
	{
		/// <summary>
		/// The point of the rectangle's plane under a screen point, in the rectangle's own space;
		/// without a camera the screen point is taken as the world point (an overlay canvas).
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			Vector3 world;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
			{
				localPoint = Vector2.zero;
				return false;
			}
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			if (cam == null)
			{
				worldPoint = screenPoint;
				return true;
			}
			Ray ray = cam.ScreenPointToRay(screenPoint);
			Plane plane = new Plane(rect.rotation * Vector3.back, rect.position);
			float enter;
			bool hit = plane.Raycast(ray, out enter);
			worldPoint = hit ? ray.GetPoint(enter) : Vector3.zero;
			return hit;
		}

		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}
}
