// Stands in for the Unity engine: physics, reduced to trigger contacts between colliders and bodies moved by velocity.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		Acceleration = 5,
	}

	/// <summary>
	/// A collider: its world box is the box of its shape, scaled and placed by its transform.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 LocalSize { get { return Vector3.one; } }

		public Bounds bounds
		{
			get { return new Bounds(transform.TransformPoint(LocalCenter), Vector3.Scale(LocalSize, Abs(transform.lossyScale))); }
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;
		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get
			{
				Vector3 s = Vector3.one * radius * 2f;
				s[direction] = Mathf.Max(height, radius * 2f);
				return s;
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		internal override Vector3 LocalCenter { get { return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalSize { get { return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds.size : Vector3.one; } }
	}

	/// <summary>
	/// A body. A kinematic one is moved by its transform; another one moves by its velocity
	/// (and gravity if it uses it) each frame.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public bool detectCollisions { get; set; } = true;
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			switch (mode)
			{
			case ForceMode.Force: velocity += force / mass * Time.deltaTime; break;
			case ForceMode.Acceleration: velocity += force * Time.deltaTime; break;
			case ForceMode.Impulse: velocity += force / mass; break;
			default: velocity += force; break;
			}
		}

		/// <summary>
		/// A push away from position, weaker with distance, none beyond radius.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float distance = d.magnitude;
			if (distance <= explosionRadius)
				AddForce(d.normalized * explosionForce * (1f - distance / explosionRadius), ForceMode.Force);
		}
	}

	/// <summary>
	/// Each frame moves the bodies that are not kinematic, then sends OnTriggerEnter, OnTriggerStay
	/// and OnTriggerExit for pairs of colliders that overlap where one is a trigger and one has
	/// a body; both objects (and the bodies' objects) get the message, with the other collider.
	/// </summary>
	public static class Physics
	{
		static HashSet<(Collider, Collider)> s_touching = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			foreach (Object o in EngineLoop.FindAll(typeof(Collider), true))
				if (((Collider)o).enabled)
					all.Add((Collider)o);
			foreach (Object o in EngineLoop.FindAll(typeof(Rigidbody), true))
			{
				Rigidbody body = (Rigidbody)o;
				if (body.isKinematic)
					continue;
				if (body.useGravity)
					body.velocity += gravity * Time.deltaTime;
				body.transform.position += body.velocity * Time.deltaTime;
			}

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in all)
			{
				Rigidbody ra = a.attachedRigidbody;
				if (ra == null || !ra.detectCollisions)
					continue;
				Bounds ba = a.bounds;
				foreach (Collider b in all)
				{
					if (a == b || (!a.isTrigger && !b.isTrigger) || b.attachedRigidbody == ra)
						continue;
					(Collider, Collider) pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					if (!now.Contains(pair) && ba.Intersects(b.bounds))
						now.Add(pair);
				}
			}
			foreach ((Collider, Collider) pair in now)
				Send(pair, s_touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach ((Collider, Collider) pair in s_touching)
				if (!now.Contains(pair) && pair.Item1 != null && pair.Item2 != null)
					Send(pair, "OnTriggerExit");
			s_touching = now;
		}

		static void Send((Collider, Collider) pair, string message)
		{
			Deliver(pair.Item1, pair.Item2, message);
			Deliver(pair.Item2, pair.Item1, message);
		}

		static void Deliver(Collider to, Collider other, string message)
		{
			if (to == null || other == null)
				return;
			to.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}

		internal static void Reset()
		{
			s_touching.Clear();
			gravity = new Vector3(0f, -9.81f, 0f);
		}
	}
}
