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
		public enum Transition
		{
			None, ColorTint, SpriteSwap, Animation,
		}

		public bool interactable { get; set; } = true;
		public Transition transition { get; set; } = Transition.ColorTint;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }

		public virtual bool IsInteractable()
		{
			return interactable;
		}

		public virtual void Select()
		{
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
