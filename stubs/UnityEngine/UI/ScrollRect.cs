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
		public enum MovementType
		{
			Unrestricted, Elastic, Clamped,
		}

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		Vector2 m_normalizedPosition = new Vector2(0f, 1f);

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public MovementType movementType { get; set; } = MovementType.Elastic;
		public bool inertia { get; set; } = true;
		public float decelerationRate { get; set; } = 0.135f;
		public float scrollSensitivity { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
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

		public float verticalNormalizedPosition
		{
			get { return m_normalizedPosition.y; }
			set { normalizedPosition = new Vector2(m_normalizedPosition.x, value); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		public float value { get; set; }
		public float size { get; set; } = 0.2f;
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
	}
}
