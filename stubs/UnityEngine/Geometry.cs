// Stands in for the Unity engine: rectangles, boxes, planes and rays.
namespace UnityEngine
{
	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }
		/// <summary>
		/// xMin and xMax here sort x and x + width, and yMin and yMax do the same for y, so a
		/// negative width or height still gives min below max and Contains still finds points. In
		/// Unity, xMin is always x and xMax is x + width, so such a Rect contains no point.
		/// </summary>
		public float xMin { get { return Mathf.Min(x, x + width); } }
		public float xMax { get { return Mathf.Max(x, x + width); } }
		public float yMin { get { return Mathf.Min(y, y + height); } }
		public float yMax { get { return Mathf.Max(y, y + height); } }

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public override string ToString() { return string.Format("(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public bool Intersects(Bounds o)
		{
			Vector3 a = min, b = max, c = o.min, d = o.max;
			return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
		}

		public void Encapsulate(Vector3 p)
		{
			Vector3 a = Vector3.Min(min, p), b = Vector3.Max(max, p);
			center = (a + b) * 0.5f;
			extents = (b - a) * 0.5f;
		}
	}

	public struct Ray
	{
		Vector3 m_origin;
		Vector3 m_direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_origin = origin;
			m_direction = direction.normalized;
		}

		public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }

		public Vector3 GetPoint(float distance)
		{
			return m_origin + m_direction * distance;
		}
	}

	public struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_normal = inNormal.normalized;
			m_distance = -Vector3.Dot(m_normal, inPoint);
		}

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint)
		{
			this = new Plane(inNormal, inPoint);
		}

		/// <summary>
		/// The distance along the ray to the plane; false when the ray runs parallel or away.
		/// </summary>
		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_normal);
			float ndot = -Vector3.Dot(ray.origin, m_normal) - m_distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}
	}
}
