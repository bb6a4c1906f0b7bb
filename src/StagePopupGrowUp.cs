using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Advice after a run on how to grow the team ("Text"); Yes answers "Yes", on which the caller
/// opens the screen it advises, and No answers "No".
/// </summary>
public class StagePopupGrowUp : Stage
{
	public Text sp_txt_Text { get; set; }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		sp_txt_Text.text = (string)hash["Text"];
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Yes":
				Answer("Yes");
				break;
			case "Button_No":
				Answer("No");
				break;
		}
	}

	private void Answer(string answer)
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (PopupCallback != null)
			PopupCallback(answer);
	}
}
