// Stands in for the Unity engine: UI controls that hold a value (Slider, Dropdown, InputField); plain data.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A slider: its value, kept between 0 and 1.
	/// </summary>
	public class Slider : Selectable
	{
		float m_value;

		public float value
		{
			get { return m_value; }
			set { m_value = Mathf.Clamp01(value); }
		}
	}

	/// <summary>
	/// A pick list: its options, and onValueChanged for a choice.
	/// </summary>
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
	}

	/// <summary>
	/// A text field: its text.
	/// </summary>
	public class InputField : Selectable
	{
		public string text { get; set; } = string.Empty;
	}
}
