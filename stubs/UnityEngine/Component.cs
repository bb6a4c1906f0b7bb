// Stands in for the Unity engine: a part of a GameObject, and Behaviour, a part that can be enabled.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject; the lookups go through the GameObject.
	/// </summary>
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_gameObject;
		[NonSerialized] internal bool m_awoken;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public override string name
		{
			get { return m_gameObject != null ? m_gameObject.name : base.name; }
			set { if (m_gameObject != null) m_gameObject.name = value; else base.name = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_gameObject.tag == tag;
		}

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			if (this is Transform && !m_gameObject.m_destroyed)
			{
				m_gameObject.DestroyNow();
				return;
			}
			if (this is MonoBehaviour mb)
				EngineLoop.Disable(mb);
			if (m_awoken && this is MonoBehaviour)
				Messages.Send((MonoBehaviour)this, "OnDestroy", null);
			base.DestroyNow();
			EngineLoop.Forget(this);
			if (!(this is Transform))
				m_gameObject.m_components.Remove(this);
		}
	}

	/// <summary>
	/// A component that can be enabled and disabled; a MonoBehaviour gets OnEnable/OnDisable.
	/// </summary>
	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour mb && m_gameObject != null && m_gameObject.InScene && m_gameObject.activeInHierarchy)
				{
					if (value)
						EngineLoop.Enable(mb);
					else
						EngineLoop.Disable(mb);
				}
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; }
		}
	}
}
