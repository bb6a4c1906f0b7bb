using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's message box. "Type" is OneBtn (one button), TwoBtn (Yes and No, labelled with the
/// message sheet's confirm and cancel, 10000 and 10001, or before the sheet is loaded with
/// GameDefine's texts, as the start's other texts) or CustomTwoBtn (Yes and No labelled with
/// "OKBtn" and "CancelBtn"); "Text" is the message. A button closes it,
/// then it answers "Yes" (the one button, or Yes) or "No" to its caller.
/// </summary>
public class StageBasicPopup : Stage
{
	public Text sp_txt_Text { get; set; }
	public GameObject sp_obj_OneBtn { get; set; }
	public GameObject sp_obj_TwoBtn { get; set; }
	public Text sp_txt_Yes { get; set; }
	public Text sp_txt_No { get; set; }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;

		string type = (string)hash["Type"];
		sp_txt_Text.text = (string)hash["Text"];
		sp_obj_OneBtn.SetActive(type == "OneBtn");
		sp_obj_TwoBtn.SetActive(type != "OneBtn");
		bool custom = type == "CustomTwoBtn";
		bool sheetLoaded;
		MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.TryGetValue(LocalizationMgr.SheetName, out sheetLoaded);
		sp_txt_Yes.text = custom ? (string)hash["OKBtn"] : sheetLoaded ? LocalizationMgr.GetMessage(10000) : GameDefine.PopupTextYesBtn;
		sp_txt_No.text = custom ? (string)hash["CancelBtn"] : sheetLoaded ? LocalizationMgr.GetMessage(10001) : GameDefine.PopupTextNoBtn;

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_OK":
			case "Button_Yes":
				Answer("Yes");
				break;
			case "Button_No":
				Answer("No");
				break;
		}
	}

	/// <summary>
	/// The callback is taken first: a message box opened under this one takes its own back when
	/// this one closes.
	/// </summary>
	private void Answer(string answer)
	{
		Action<string> callback = PopupCallback;
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (callback != null)
			callback(answer);
	}
}
