// Stands in for the Unity engine: a part of a GameObject, and Behaviour, a part that can be enabled.
using System;
using System.Collections.Generic;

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
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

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
		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string type) { return m_gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { m_gameObject.GetComponentsInChildren<T>(includeInactive, result); }
		public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

		public void SendMessage(string methodName) { m_gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { m_gameObject.BroadcastMessage(methodName, parameter, options); }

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
