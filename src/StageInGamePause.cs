/*
 * Handles the in-game pause menu. Continue switches to the countdown stage marked as an unpause.
 * Quit asks for confirmation, and on "Yes" resets the sky latitude, broadcasts the give-up event,
 * closes all popups, and opens the trial or normal result stage. Button labels are localized once
 * in init.
 */
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

public class StageInGamePause : Stage, IListener
{
	public Text sp_txt_ContiunNotice { get; set; }

	public Text sp_txt_QuitBtnTitle { get; set; }

	public Text sp_txt_ContiueTitle { get; set; }

	public Text sp_txt_PauseInfo { get; set; }

	#region 초기화 함수
	public override void init()
	{
		MonoSingleton<ListenerManager>.instance.AddListener(this);
		LocalInit();
	}

	public override void OnStageActivated()
	{
		BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
	}
	#endregion

	#region Event
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Continue":
			{
					MonoSingleton<StageMgr>.instance.SetCurStage("StageInGameTimeCount");
					// Marks the resume as coming from a pause rather than a revival.
					StageInGameTimeCount.type = StageInGameTimeCount.pauseType.InGame_UnPause;
				}
				break;
			case "Button_Quit":
			{
				// Quit does nothing while the tutorial blocks this button.
				if (EnsureButtonIsBlockedByTutorial(go))
					return;

				MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
				{
					"Type",
					"TwoBtn",
					"Text",
					LocalizationMgr.GetMessage(10805)
				}), delegate (string str)
				{
					if (str == "Yes")
					{
						if (TOD_Sky.Instance != null)
						{
							TOD_Sky.Instance.SetLatitude(0.0f);
						}

						// The give-up event is sent before the popups close and the result stage
						// opens.
						ListenerManager.instance.SendDirectEvent("InGamePause_SelectGiveUp");
						MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
						MonoSingleton<StageMgr>.instance.SetCurStage(GameDefine.offlineModeWithoutSelectButton ? "StageResult_TrialMode" : "StageResult");
					}
				}, false);

				break;
			}
		}
	}
	#endregion

	bool IListener.HandleEvent(string eventName, object data)
	{
		return true;
	}

	void LocalInit()
	{
		sp_txt_ContiunNotice.text = LocalizationMgr.GetMessage(10802);
		sp_txt_QuitBtnTitle.text = LocalizationMgr.GetMessage(10800);
		sp_txt_ContiueTitle.text = LocalizationMgr.GetMessage(10801);
		sp_txt_PauseInfo.text = LocalizationMgr.GetMessage(10806);
	}
}
