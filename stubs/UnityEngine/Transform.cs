// Stands in for the Unity engine: position, rotation and scale of an object, and the hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The object's place in the hierarchy and in space. Enumerating it gives the children.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform m_parent;
		[NonSerialized] internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal virtual void CopyTo(Transform other)
		{
			other.localPosition = localPosition;
			other.localRotation = localRotation;
			other.localScale = localScale;
			other.m_parent = m_parent;
			other.m_children.AddRange(m_children);
			if (m_parent != null)
				m_parent.m_children[m_parent.m_children.IndexOf(this)] = other;
			foreach (Transform c in m_children)
				c.m_parent = other;
		}

		#region Space
		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			// The matrix is built from world position, rotation and lossyScale, so it can't hold
			// the skew Unity's matrix gets from a rotated child under a non-uniformly scaled
			// parent.
			get { return Matrix4x4.TRS(position, rotation, lossyScale); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = localRotation * Vector3.Scale(localScale, p) + localPosition;
			return m_parent == null ? v : m_parent.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = m_parent == null ? p : m_parent.InverseTransformPoint(p);
			return Vector3.Scale(Quaternion.Inverse(localRotation) * (v - localPosition), Inv(localScale));
		}

		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 TransformVector(Vector3 v) { return TransformPoint(v) - TransformPoint(Vector3.zero); }
		public Vector3 InverseTransformVector(Vector3 v) { return InverseTransformPoint(v) - InverseTransformPoint(Vector3.zero); }

		static Vector3 Inv(Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : 1 / s.x, s.y == 0 ? 0 : 1 / s.y, s.z == 0 ? 0 : 1 / s.z);
		}
		#endregion

		#region Hierarchy
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_parent != null)
					t = t.m_parent;
				return t;
			}
		}

		public int childCount { get { return m_children.Count; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_parent)
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			bool before = gameObject.activeInHierarchy;
			SetParentRaw(parent);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = m_parent == null ? scale : Vector3.Scale(scale, Inv(m_parent.lossyScale));
			}
			bool after = gameObject.activeInHierarchy;
			if (gameObject.InScene && before != after)
			{
				if (after)
					EngineLoop.Activated(gameObject);
				else
					EngineLoop.Deactivating(gameObject);
			}
		}

		internal void SetParentRaw(Transform parent)
		{
			if (m_parent != null)
				m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null)
				parent.m_children.Add(this);
		}

		public Transform GetChild(int index)
		{
			// An index out of range throws the list's ArgumentOutOfRangeException here, while
			// Unity throws a UnityException saying the child is out of bounds.
			return m_children[index];
		}

		/// <summary>
		/// Finds a child, active or not, by name or by a path of child names ("A/B").
		/// </summary>
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_children)
				{
					if (c.gameObject.name == part)
					{
						found = c;
						break;
					}
				}
				if (found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public void SetSiblingIndex(int index)
		{
			// A root object is left where it is here, while Unity reorders root objects among the
			// scene's roots.
			if (m_parent == null)
				return;
			List<Transform> list = m_parent.m_children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator()
		{
			return m_children.ToArray().GetEnumerator();
		}
		#endregion
	}
}
