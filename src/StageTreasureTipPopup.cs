using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tip StageSetTreasure shows once, when the runner treasure slots are first shown: what those
/// slots take.
/// </summary>
public class StageTreasureTipPopup : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_Text { get; set; }

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10305);
		sp_txt_Text.text = LocalizationMgr.GetMessage(15602);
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
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
