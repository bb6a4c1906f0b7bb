// Stands in for the Unity engine: events that UI controls raise, with listeners added at run time.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// The listeners of an event, called in the order they were added.
	/// </summary>
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> m_listeners = new List<Delegate>();
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { m_listeners.Add(call); }

		public void Invoke()
		{
			foreach (Delegate d in m_listeners.ToArray())
				((UnityAction)d)();
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_listeners.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (Delegate d in m_listeners.ToArray())
				((UnityAction<T0>)d)(arg0);
		}
	}
}
