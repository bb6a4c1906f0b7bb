// Stands in for the Unity engine: a scroll view; plain data, with its position kept normalized.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A scroll view over its content: setting the normalized position raises onValueChanged.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		Vector2 m_normalizedPosition = new Vector2(0f, 1f);

		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public Vector2 normalizedPosition
		{
			get { return m_normalizedPosition; }
			set
			{
				if (value == m_normalizedPosition)
					return;
				m_normalizedPosition = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return m_normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, m_normalizedPosition.y); }
		}
	}

	public class Scrollbar : Selectable
	{
		public float size { get; set; } = 0.2f;
	}
}
