/*
 * Shows a popup over an in-game object, either as text for HP changes or as a skill icon with its
 * background. SetUIType picks the mode first: it shows the text only for HP and hides both icon
 * images, and ShowSkillIcon then does nothing unless the mode is Icon.
 */
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

namespace Tangent.Game
{
	/// <summary>
	/// The popup over an in-game object: its HP changes as text, or the main character's skill
	/// icon.
	/// </summary>
	public class InGameObjectUI : MonoBehaviour
	{
		public enum UIType
		{
			HP,
			Icon,
		}

		public Text m_text;
		public Image m_icon;
		public Image m_iconBG;

		UIType m_type;
		InGameObject m_owner;

		void Awake()
		{
			Stage.BindView(this, go => { }, null);
		}

		public void SetUIType(UIType type)
		{
			m_type = type;
			if (m_text != null)
				m_text.gameObject.SetActive(type == UIType.HP);
			if (m_icon != null)
				m_icon.gameObject.SetActive(false);
			if (m_iconBG != null)
				m_iconBG.gameObject.SetActive(false);
		}

		public void SetOwner(InGameObject owner)
		{
			m_owner = owner;
		}

		public InGameObject GetOwner()
		{
			return m_owner;
		}

		public void ShowText(string text)
		{
			if (m_text != null)
				m_text.text = text;
		}

		public void ShowSkillIcon(Sprite sprite, Sprite background)
		{
			if (m_type != UIType.Icon)
				return;
			if (m_icon != null)
			{
				m_icon.sprite = sprite;
				// Each image is shown only when it gets a sprite, so passing null for either one
				// hides that image.
				m_icon.gameObject.SetActive(sprite != null);
			}
			if (m_iconBG != null)
			{
				m_iconBG.sprite = background;
				m_iconBG.gameObject.SetActive(background != null);
			}
		}
	}
}
