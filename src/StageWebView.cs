using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// A web page over the game: the terms ("OpenType" ObnenixAccessTerm, ObnenixInformationAgreement),
/// the notice of the login or the options (the player's web view address) or the review event's
/// page. There is no web view in this build: the page goes to the device's browser and the popup
/// waits to be closed, answering "Close". "Not today" keeps the login notice away until tomorrow.
/// </summary>
public class StageWebView : Stage
{
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;

		string url;
		switch ((string)hash["OpenType"])
		{
			case "ObnenixAccessTerm":
				url = GamePath.ObnenixAccessTermURL;
				break;
			case "ObnenixInformationAgreement":
				url = GamePath.ObnenixInformationAgreementURL;
				break;
			case "ReViewEvent":
				url = (StageLobby.instance.GetReVeiwURL().Count > 0) ? StageLobby.instance.GetReVeiwURL()[0] : string.Empty;
				break;
			default:
				url = MonoSingleton<PlayerData>.instance.m_WebViewURL;
				break;
		}
		if (!string.IsNullOrEmpty(url))
			Application.OpenURL(url);

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_TodayClose":
				PlayerPrefs.SetString("GetWebView", DateTime.Now.ToString("yyyyMMdd"));
				Close();
				break;
			case "Button_Close":
				Close();
				break;
		}
	}

	private void Close()
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (PopupCallback != null)
			PopupCallback("Close");
	}
}
