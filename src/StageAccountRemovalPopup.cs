using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The account's removal, at the end of the options' privacy Disagree path: Remove removes it
/// through UserSecession, as the options' withdrawal does (with its texts), says so and ends the
/// program; Close keeps the account and answers "No".
/// </summary>
public class StageAccountRemovalPopup : Stage
{
	public Text sp_txt_Text { get; set; }
	public Text sp_txt_RemoveBtnTitle { get; set; }

	public override void init()
	{
		sp_txt_Text.text = LocalizationMgr.GetMessage(12334);
		sp_txt_RemoveBtnTitle.text = LocalizationMgr.GetMessage(15741);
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
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				if (PopupCallback != null)
					PopupCallback("No");
				break;

			case "Button_Remove":
				MonoSingleton<PlayerDataMgr>.instance.UserSecession(1, (p, success) =>
				{
					if (success)
					{
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(12335)), (string str) =>
						{
							Application.Quit();
						}, false);
					}
				});
				break;
		}
	}
}
