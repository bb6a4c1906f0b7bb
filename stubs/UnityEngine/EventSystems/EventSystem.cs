// Stands in for the Unity engine: the UI event system and the pointer events the host sends.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The scene's event system: it keeps the selected object and the drag threshold.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_current;

		public static EventSystem current
		{
			get { return s_current != null ? s_current : FindObjectOfType<EventSystem>(); }
			set { s_current = value; }
		}

		public int pixelDragThreshold { get; set; } = 10;
		public bool sendNavigationEvents { get; set; } = true;
		public GameObject currentSelectedGameObject { get; private set; }
		public GameObject firstSelectedGameObject { get; set; }

		public void SetSelectedGameObject(GameObject selected)
		{
			currentSelectedGameObject = selected;
		}

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			currentSelectedGameObject = selected;
		}

		public bool IsPointerOverGameObject()
		{
			return false;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return false;
		}
	}

	public abstract class AbstractEventData
	{
		public bool used { get; private set; }

		public void Use()
		{
			used = true;
		}

		public void Reset()
		{
			used = false;
		}
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}

		public GameObject selectedObject { get; set; }
	}

	/// <summary>
	/// A pointer (touch or mouse) event, as the host makes it.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle,
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public Vector2 pressPosition { get; set; }
		public int clickCount { get; set; }
		public float clickTime { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject rawPointerPress { get; set; }
		public Camera pressEventCamera { get; set; }
		public Camera enterEventCamera { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	/// <summary>
	/// Sends an event to the handlers on an object: the host sends pointer events this way.
	/// </summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static readonly EventFunction<IPointerDownHandler> pointerDownHandler = (h, d) => h.OnPointerDown((PointerEventData)d);
		public static readonly EventFunction<IPointerUpHandler> pointerUpHandler = (h, d) => h.OnPointerUp((PointerEventData)d);
		public static readonly EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static readonly EventFunction<IBeginDragHandler> beginDragHandler = (h, d) => h.OnBeginDrag((PointerEventData)d);
		public static readonly EventFunction<IDragHandler> dragHandler = (h, d) => h.OnDrag((PointerEventData)d);
		public static readonly EventFunction<IEndDragHandler> endDragHandler = (h, d) => h.OnEndDrag((PointerEventData)d);

		/// <summary>
		/// Calls the handler on each active, enabled component of the object that has it;
		/// answers whether any had it.
		/// </summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
				return false;
			bool handled = false;
			foreach (T handler in target.GetComponents<T>())
			{
				if (handler is Behaviour b && !b.isActiveAndEnabled)
					continue;
				functor(handler, eventData);
				handled = true;
			}
			return handled;
		}

		/// <summary>
		/// Sends the event to the nearest object up the hierarchy that handles it, and answers it.
		/// </summary>
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			for (Transform t = root != null ? root.transform : null; t != null; t = t.parent)
				if (Execute(t.gameObject, eventData, callbackFunction))
					return t.gameObject;
			return null;
		}
	}
}
