// Stands in for the Unity engine: UI controls that hold a value (Slider, Dropdown, InputField); plain data.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// A slider: value kept between minValue and maxValue; a change raises onValueChanged.
	/// </summary>
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_value;

		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers)
					v = Mathf.Round(v);
				if (v == m_value)
					return;
				m_value = v;
				onValueChanged.Invoke(v);
			}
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
	/// A text field: its text, cut to characterLimit; a change raises onValueChanged.
	/// </summary>
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_text = string.Empty;

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public int characterLimit { get; set; }
		public Text textComponent { get; set; }

		public string text
		{
			get { return m_text; }
			set
			{
				string v = value ?? string.Empty;
				if (characterLimit > 0 && v.Length > characterLimit)
					v = v.Substring(0, characterLimit);
				if (v == m_text)
					return;
				m_text = v;
				if (textComponent != null)
					textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
