using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tells the player of the team level just reached; closing it answers "No", and what follows a
/// run goes on.
/// </summary>
public class StagePlayerLevelUp : Stage
{
	public Text sp_txt_Level { get; set; }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		sp_txt_Level.text = LocalizationMgr.GetMessage(10100, MonoSingleton<PlayerData>.instance.PlayerLevel);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_OK":
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				// The lobby, shown again, has read it; the next run's result asks anew.
				MonoSingleton<OngoingGameDataMgr>.instance.LevelupPopupOpen = false;
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
