using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The credits, from the options' Credit button (shown when the login's cr_btn asks for it); Close
/// closes them. The caller waits on no answer.
/// </summary>
public class StageCredit : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_Text { get; set; }

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(11721);
		sp_txt_Text.text = LocalizationMgr.GetMessage(15720);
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
		}
	}
}
