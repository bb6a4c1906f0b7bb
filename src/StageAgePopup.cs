using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks the player's age, from the start ("Type" BI) or the options ("Type" Option, where the
/// server is told too). OK keeps a positive age in Player_AgeGate with the day it was given in
/// Player_SetAgeTime, closes, and answers "Yes".
/// </summary>
public class StageAgePopup : Stage
{
	private const int MaxAge = 99;

	public Text sp_txt_Age { get; set; }

	private int m_nAge = 0;
	private bool m_bFromOption = false;

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		m_bFromOption = (string)hash["Type"] == "Option";
		m_nAge = PlayerPrefs.GetInt("Player_AgeGate", 0);
		sp_txt_Age.text = m_nAge.ToString();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_AgeUp":
				m_nAge = Mathf.Min(MaxAge, m_nAge + 1);
				sp_txt_Age.text = m_nAge.ToString();
				break;
			case "Button_AgeDown":
				m_nAge = Mathf.Max(0, m_nAge - 1);
				sp_txt_Age.text = m_nAge.ToString();
				break;
			case "Button_OK":
				// No age given yet: the popup stays.
				if (m_nAge <= 0)
					break;
				if (!m_bFromOption)
				{
					Accept();
					break;
				}
				MonoSingleton<PlayerDataMgr>.instance.AgeChange(m_nAge, (p, success) =>
				{
					if (success)
						Accept();
				});
				break;
		}
	}

	private void Accept()
	{
		PlayerPrefs.SetInt("Player_AgeGate", m_nAge);
		PlayerPrefs.SetString("Player_SetAgeTime", DateTime.UtcNow.Date.ToString());
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
		if (PopupCallback != null)
			PopupCallback("Yes");
	}
}
