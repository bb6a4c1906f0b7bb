using System.Collections.Generic;
using UnityEngine;

namespace ElsarixFramework
{
	/// <summary>
	/// Hands each event to every listener at once, in order of priority (the lowest number first,
	/// then in the order they were added). A listener that is a destroyed object is dropped.
	/// </summary>
	public class ListenerManager : MonoSingleton<ListenerManager>
	{
		private class Entry
		{
			public IListener m_listener;
			public int m_priority;
		}

		private List<Entry> m_listListener = new List<Entry>();

		/// <summary>
		/// Adding a listener twice keeps its first place.
		/// </summary>
		public void AddListener(IListener listener, int priority = 1)
		{
			if (m_listListener.Exists(e => e.m_listener == listener))
				return;

			int index = m_listListener.FindIndex(e => e.m_priority > priority);
			Entry entry = new Entry { m_listener = listener, m_priority = priority };
			if (index < 0)
				m_listListener.Add(entry);
			else
				m_listListener.Insert(index, entry);
		}

		public void SendDirectEvent(string eventName, object data = null)
		{
			m_listListener.RemoveAll(e => e.m_listener is Object && (Object)e.m_listener == null);

			// A listener may add another while the event is handed on; it gets the next event.
			foreach (Entry entry in m_listListener.ToArray())
			{
				if (entry.m_listener is Object && (Object)entry.m_listener == null)
					continue;
				entry.m_listener.HandleEvent(eventName, data);
			}
		}
	}
}
