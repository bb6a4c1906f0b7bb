// Stands in for the Unity engine: cameras, reduced to the projection between screen and world.
using System;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	/// <summary>
	/// A camera: it renders nothing, but maps points between the screen and the world.
	/// Camera.main is the first enabled camera tagged "MainCamera".
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; } = Color.black;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public float aspect { get { return (float)pixelWidth / pixelHeight; } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Object o in EngineLoop.FindAll(typeof(Camera), true))
					if (((Camera)o).enabled && ((Camera)o).CompareTag("MainCamera"))
						return (Camera)o;
				return null;
			}
		}

		public static Camera[] allCameras
		{
			get { return Object.FindObjectsOfType<Camera>(); }
		}

		/// <summary>
		/// Half the view's height at the given distance in front of the camera.
		/// </summary>
		float HalfHeight(float distance)
		{
			return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float h = HalfHeight(v.z);
			if (h == 0f)
				return new Vector3(pixelWidth * 0.5f, pixelHeight * 0.5f, v.z);
			return new Vector3((v.x / (h * aspect) + 1f) * 0.5f * pixelWidth, (v.y / h + 1f) * 0.5f * pixelHeight, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float h = HalfHeight(position.z);
			Vector3 v = new Vector3((position.x / pixelWidth * 2f - 1f) * h * aspect, (position.y / pixelHeight * 2f - 1f) * h, position.z);
			return transform.position + transform.rotation * v;
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 s = WorldToScreenPoint(position);
			return new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			return ScreenToWorldPoint(new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
