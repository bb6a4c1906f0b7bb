/*
 * Lists every language of LocalizationMgr.ELanguage except None, in the enum's order, with one
 * ListItemSelectLanguage row each. The toggle is on for GameDefine.SelectedLanguage.
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// Lists the game's languages, the chosen one marked; a row asks to switch to its language.
/// </summary>
public class StagePopupSelectLanguage : Stage
{
	public delegate void CallBack();

	public GameObject sp_obj_Holder { get; set; }

	private ListItemManager<ListItemSelectLanguage> m_LanguageList = new ListItemManager<ListItemSelectLanguage>();

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		Refresh();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}

	/// <summary>
	/// Each row gets Refresh as its callback, so a row can redraw the whole list, with the toggles
	/// following GameDefine.SelectedLanguage.
	/// </summary>
	private void Refresh()
	{
		int row = 0;
		foreach (LocalizationMgr.ELanguage language in Enum.GetValues(typeof(LocalizationMgr.ELanguage)))
		{
			if (language == LocalizationMgr.ELanguage.None)
				continue;
			// Rows are created only on the first pass; later passes reuse them one for one,
			// because the number of languages never changes.
			if (m_LanguageList.GetList().Count <= row)
				m_LanguageList.Add(sp_obj_Holder, "ListItemSelectLanguage");
			ListItemSelectLanguage item = m_LanguageList.GetList()[row++];
			item.SyncItemData(language.ToString(), Refresh);
			item.OnListItemActivated();
			item.SetToggle(language == GameDefine.SelectedLanguage);
		}
	}
}
