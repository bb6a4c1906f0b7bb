// Stands in for the Unity engine: physics, reduced to trigger contacts between colliders and bodies moved by velocity.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A collider: its world box is the box of its shape, scaled and placed by its transform.
	/// </summary>
	public class Collider : Component
	{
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
		public Vector3 size { get; set; } = Vector3.one;
		internal override Vector3 LocalSize { get { return size; } }
	}

	/// <summary>
	/// A capsule of Unity's default shape: radius 0.5, height 2, upright.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		internal override Vector3 LocalSize { get { return new Vector3(1f, 2f, 1f); } }
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		internal override Vector3 LocalCenter { get { return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds.center : Vector3.zero; } }
		internal override Vector3 LocalSize { get { return sharedMesh != null && sharedMesh.vertexCount > 0 ? sharedMesh.bounds.size : Vector3.one; } }
	}

	/// <summary>
	/// A body. A kinematic one is moved by its transform; another one moves by its velocity
	/// and gravity each frame.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public Vector3 velocity { get; set; }

		/// <summary>
		/// A push away from position, weaker with distance, none beyond radius, on a body of mass 1
		/// for one frame.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float distance = d.magnitude;
			if (!isKinematic && distance <= explosionRadius)
				velocity += d.normalized * explosionForce * (1f - distance / explosionRadius) * Time.deltaTime;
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

		static readonly Vector3 s_gravity = new Vector3(0f, -9.81f, 0f);

		internal static void Step()
		{
			List<Collider> all = new List<Collider>();
			foreach (Object o in EngineLoop.FindAll(typeof(Collider), true))
				all.Add((Collider)o);
			foreach (Object o in EngineLoop.FindAll(typeof(Rigidbody), true))
			{
				Rigidbody body = (Rigidbody)o;
				if (body.isKinematic)
					continue;
				body.velocity += s_gravity * Time.deltaTime;
				body.transform.position += body.velocity * Time.deltaTime;
			}

			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in all)
			{
				Rigidbody ra = a.attachedRigidbody;
				if (ra == null)
					continue;
				Bounds ba = a.bounds;
				foreach (Collider b in all)
				{
					if (a == b || (!a.isTrigger && !b.isTrigger) || b.attachedRigidbody == ra)
						continue;
					(Collider, Collider) pair = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					if (!now.Contains(pair) && Overlap(ba, b.bounds))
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

		/// <summary>
		/// Boxes that only touch, as a runner and an obstacle in the next lane, are no contact.
		/// </summary>
		static bool Overlap(Bounds a, Bounds b)
		{
			return a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;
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
			to.gameObject.SendMessage(message, other);
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
				body.gameObject.SendMessage(message, other);
		}

		internal static void Reset()
		{
			s_touching.Clear();
		}
	}
}
