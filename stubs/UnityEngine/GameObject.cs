// Stands in for the Unity engine: a scene object holding components, with its active state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A scene object. Created active at the root of the scene; an asset (a loaded view) lives
	/// outside the scene and gets no messages until it is instantiated.
	/// </summary>
	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_components = new List<Component>();
		[NonSerialized] internal bool m_activeSelf = true;
		[NonSerialized] internal bool m_isAsset;
		[NonSerialized] internal bool m_dontDestroyOnLoad;
		[NonSerialized] Transform m_transform;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, null)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false, components)
		{
		}

		internal GameObject(string name, bool asset, Type[] components, bool rect = false)
		{
			this.name = name;
			m_isAsset = asset;
			m_transform = rect ? new RectTransform() : new Transform();
			Attach(m_transform);
			if (!asset)
				EngineLoop.Register(this);
			if (components != null)
				foreach (Type t in components)
					AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here, while Unity rejects layers outside 0 to 31 with an error.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted here, while Unity throws for a tag that is not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed)
					return false;
				for (Transform t = m_transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_activeSelf)
						return false;
				return true;
			}
		}

		/// <summary>
		/// Unity 4 name for activeInHierarchy.
		/// </summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		internal bool InScene { get { return !m_isAsset && !m_destroyed; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
				return;
			bool parentActive = m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy;
			if (!value && parentActive)
				EngineLoop.Deactivating(this);
			m_activeSelf = value;
			if (value && parentActive)
				EngineLoop.Activated(this);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
		}

		#region Components
		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
				{
					RectTransform rt = new RectTransform();
					m_transform.CopyTo(rt);
					m_components[m_components.IndexOf(m_transform)] = rt;
					rt.m_gameObject = this;
					m_transform = rt;
				}
				return m_transform;
			}
			if (typeof(EventSystems.UIBehaviour).IsAssignableFrom(componentType) || componentType == typeof(Canvas))
				AddComponent(typeof(RectTransform));
			Component c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (InScene && activeInHierarchy)
				EngineLoop.Awaken(c);
			return c;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c) && !c.m_destroyed)
					return c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (c.GetType().Name == type && !c.m_destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed)
					list.Add(t);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(m_transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			list.AddRange(t.gameObject.GetComponents<T>());
			foreach (Transform child in t.m_children.ToArray())
				Collect(child, includeInactive, list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null && t.gameObject.activeInHierarchy)
					return c;
			}
			return default(T);
		}
		#endregion

		#region Messages
		/// <summary>
		/// Calls the method on every script of the object; an inactive object gets no message.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			if (!activeInHierarchy)
				return;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb && !c.m_destroyed)
					Messages.Send(mb, methodName, value);
		}
		#endregion

		#region Find
		/// <summary>
		/// Finds an active object by name, or by a path of names ("Root/Child") where a leading
		/// '/' asks for a root object.
		/// </summary>
		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in EngineLoop.Objects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
					continue;
				Transform t = go.m_transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.m_parent;
					match = t != null && t.gameObject.name == parts[i];
				}
				if (match && (!rootOnly || t.m_parent == null))
					return go;
			}
			return null;
		}
		#endregion

		internal override void DestroyNow()
		{
			if (m_destroyed)
				return;
			if (InScene && activeInHierarchy)
				EngineLoop.Deactivating(this);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.gameObject.DestroyNow();
			foreach (Component c in m_components.ToArray())
				if (!c.m_destroyed && c != m_transform)
					c.DestroyNow();
			m_transform.SetParentRaw(null);
			m_transform.m_destroyed = true;
			base.DestroyNow();
			EngineLoop.Unregister(this);
		}
	}
}
