// Stands in for the Unity engine: UI controls that hold a value (Slider, Toggle, Dropdown, InputField); plain data.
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
		public RectTransform fillRect { get; set; }
		public RectTransform handleRect { get; set; }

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

		public float normalizedValue
		{
			get { return maxValue == minValue ? 0f : (value - minValue) / (maxValue - minValue); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}

	/// <summary>
	/// An on/off control; turning one on in a group turns the others off.
	/// </summary>
	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool m_isOn;
		ToggleGroup m_group;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		public Graphic graphic { get; set; }

		public ToggleGroup group
		{
			get { return m_group; }
			set { m_group = value; }
		}

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value)
					return;
				m_isOn = value;
				if (value && m_group != null)
					foreach (Toggle other in m_group.GetComponentsInChildren<Toggle>(true))
						if (other != this && other.m_group == m_group)
							other.isOn = false;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : EventSystems.UIBehaviour
	{
		public bool allowSwitchOff { get; set; }
	}

	/// <summary>
	/// A pick list: its options and the chosen index; a change raises onValueChanged.
	/// </summary>
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public OptionData(string text, Sprite image)
			{
				this.text = text;
				this.image = image;
			}

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		int m_value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public Text captionText { get; set; }
		public Image captionImage { get; set; }

		public int value
		{
			get { return m_value; }
			set
			{
				int v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == m_value)
					return;
				m_value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string s in options)
				this.options.Add(new OptionData(s));
			RefreshShownValue();
		}

		public void AddOptions(List<OptionData> options)
		{
			this.options.AddRange(options);
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			options.Clear();
			m_value = 0;
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
				captionText.text = m_value < options.Count ? options[m_value].text : string.Empty;
		}
	}

	/// <summary>
	/// A text field: its text, cut to characterLimit; a change raises onValueChanged.
	/// </summary>
	public class InputField : Selectable
	{
		public enum ContentType
		{
			Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom,
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		string m_text = string.Empty;

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public int characterLimit { get; set; }
		public ContentType contentType { get; set; }
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public bool isFocused { get; private set; }
		public bool readOnly { get; set; }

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

		public void ActivateInputField()
		{
			isFocused = true;
		}

		public void DeactivateInputField()
		{
			isFocused = false;
		}
	}
}
