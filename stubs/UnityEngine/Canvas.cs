// Stands in for the Unity engine: UI canvases and the screen-to-rectangle helpers; plain data, no drawing.
using System;

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace,
	}

	/// <summary>
	/// A canvas: how its UI would be drawn and in which order among the canvases.
	/// </summary>
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool overrideSorting { get; set; }
		public bool pixelPerfect { get; set; }
		public float planeDistance { get; set; } = 100f;
		public float scaleFactor { get; set; } = 1f;
		public bool isRootCanvas { get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; } }

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; t != null; t = t.parent)
					root = t.GetComponent<Canvas>() ?? root;
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	/// <summary>
	/// Fades and blocks a UI subtree: plain data.
	/// </summary>
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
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

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			Vector2 local;
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out local) && rect.rect.Contains(local);
		}
	}
}
