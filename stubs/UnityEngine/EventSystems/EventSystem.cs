// Stands in for the Unity engine: the UI event system and the pointer event handlers.
namespace UnityEngine.EventSystems
{
	/// <summary>
	/// The scene's event system: it keeps the drag threshold.
	/// </summary>
	public class EventSystem : UIBehaviour
	{
		public int pixelDragThreshold { get; set; } = 10;
	}

	public class BaseEventData
	{
	}

	/// <summary>
	/// A pointer (touch or mouse) event.
	/// </summary>
	public class PointerEventData : BaseEventData
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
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
}
