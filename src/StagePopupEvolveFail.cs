/*
 * Shows the failed-evolution popup with a fixed title and text; Close closes it and reports "No"
 * to whoever opened it.
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Says that StageEvolveTreasure's evolution failed; the treasure stays selected there as it is.
/// </summary>
public class StagePopupEvolveFail : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_Text { get; set; }

	public override void init()
	{
		// The texts never change, so they are set once in init.
		sp_txt_Title.text = LocalizationMgr.GetMessage(10308);
		sp_txt_Text.text = LocalizationMgr.GetMessage(15603);
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				// CloseCurPopup is called with both flags true, the same as in the success popup.
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
