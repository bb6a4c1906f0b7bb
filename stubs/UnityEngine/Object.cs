// Stands in for the Unity engine: the base of every engine object (destroyed objects equal null).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An engine object. Once destroyed it compares equal to null and converts to false.
	/// </summary>
	public class Object
	{
		static int s_nextId = 1;

		[NonSerialized] string m_name = string.Empty;
		[NonSerialized] internal bool m_destroyed;
		[NonSerialized] int m_id = s_nextId++;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			if (other is Object o)
				return this == o;
			return other == null && m_destroyed;
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>
		/// Instantiate of an asset that is not a GameObject: a shallow copy (a material copies its
		/// values).
		/// </summary>
		internal Object CloneAsset()
		{
			Object copy = this is Material m ? new Material(m) : (Object)MemberwiseClone();
			copy.m_id = s_nextId++;
			copy.m_destroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		/// <summary>
		/// Called when the object goes away; GameObject and Component tear down their parts here.
		/// </summary>
		internal virtual void DestroyNow()
		{
			m_destroyed = true;
		}

		#region Destroy
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsNull(obj))
				obj.DestroyNow();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
				go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}
		#endregion

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, false, null);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Cloner.Clone(original, null, false, Tuple.Create(position, rotation));
		}
		#endregion

		#region Find
		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EngineLoop.FindAll(type, true))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in EngineLoop.FindAll(typeof(T), true))
				list.Add((T)o);
			return list.ToArray();
		}
		#endregion
	}
}
