using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using OnResult = AbstractPlayerDataStream.OnResult;

/// <summary>
/// Asks the player for a line of text: "Type" Nickname gives the player a new nickname on the
/// server, Coupon uses a coupon code. When the server takes it, "Callback" is called (if one is
/// given), the popup closes and answers "Yes"; Button_Close answers "No".
/// </summary>
public class StagePopupTextField : Stage
{
	public delegate void CallBack();

	public InputField sp_input_Text { get; set; }

	private string m_Type = string.Empty;
	private CallBack m_Callback = null;

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		m_Type = (string)hash["Type"];
		m_Callback = hash["Callback"] as CallBack;
		sp_input_Text.text = string.Empty;
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_OK":
				Send(sp_input_Text.text);
				break;
			case "Button_Close":
				Answer("No");
				break;
		}
	}

	/// <summary>
	/// Nothing typed: the popup stays. A refused text leaves it open too.
	/// </summary>
	private void Send(string text)
	{
		if (string.IsNullOrEmpty(text))
			return;

		OnResult done = (p, success) =>
		{
			if (!success)
				return;
			if (m_Callback != null)
				m_Callback();
			Answer("Yes");
		};
		if (m_Type == "Nickname")
			MonoSingleton<PlayerDataMgr>.instance.SetNickName(text, 0, done);
		else
			MonoSingleton<PlayerDataMgr>.instance.UseCoupon(text, done);
	}

	private void Answer(string answer)
	{
		Action<string> callback = PopupCallback;
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (callback != null)
			callback(answer);
	}
}
