// Stands in for the Unity engine: cameras, reduced to the projection between screen and world.
namespace UnityEngine
{
	/// <summary>
	/// A camera: it renders nothing, but maps points between the screen and the world.
	/// Camera.main is the first enabled camera tagged "MainCamera".
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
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

		/// <summary>
		/// Half the view's height at the given distance in front of the camera.
		/// </summary>
		float HalfHeight(float distance)
		{
			return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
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

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(near, far - near);
		}
	}
}
