// Stands in for the Unity engine: UI controls that take input (Selectable) and the button.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// A control the player can use while interactable.
	/// </summary>
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		public virtual bool IsInteractable()
		{
			return interactable;
		}
	}

	/// <summary>
	/// A button: the host taps it by calling onClick.Invoke().
	/// </summary>
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
}
