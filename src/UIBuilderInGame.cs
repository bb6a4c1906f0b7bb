/*
 * Handles in-game listener events. A character death leads, after delays, to a relay to another
 * character, the continue screen or the result screen. An episode finish opens the result, and the
 * result event ends the game. firstInit activates the in-game root and registers the builder as a
 * listener.
 */
using UnityEngine;
using System.Collections;
using ElsarixFramework;
using System.Collections.Generic;
using Tangent.Game;

public class UIBuilderInGame : UIBuilder, IListener
{
	public bool isReadyForPlayGame = false;

	public bool isAbleToContinueGame = true;

	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName == "characterDead")
		{
			StartCoroutine(popupOpenRelay(isAbleToContinueGame));
		}
		else if (eventName == "episodeFinish")
		{
			StartCoroutine(popupOpenEpisodeFinish());
		}
		else if (eventName == "OpenUI_StageGameResult")
		{
			// The result ends the run, as the pause's give-up does.
			InGameManager.Instance.EndGame();
		}
		return true;
	}

	public override void firstInit()
	{
		InGameRootController.SetActiveRoot(true);
		ListenerManager.instance.AddListener(this, 0);
	}

	public override void againInit()
	{
	}

	/// <summary>
	/// Waits 1.5 s, then in normal episodes tries each relay character in order and, if all fail,
	/// the main character. If no one takes over, the continue screen opens when revival is allowed;
	/// otherwise the result opens after another 0.5 s.
	/// </summary>
	IEnumerator popupOpenRelay (bool IsOn)
	{
		yield return new WaitForSeconds (1.5f);

		bool Relay = false;

		var battleManager = BattleManager.Instance as ATBattleManager;
		List<PlayerData.UserCharacterItem> characterList = PlayerData.instance.m_RelayCharacterList;

		// 골드 에피소드가 아닐경우
		if (!PlayerData.instance.IsGoldEpisode && !PlayerData.instance.IsBMOEpisode)
		{
			// The first character that passes ActiveCheckRelay is used, and the loop stops.
			for (int i = 0; i < characterList.Count; i++)
			{
				Relay = ActiveCheckRelay(characterList[i]);
				if (Relay)
					break;
			}

			if (!Relay)
			{
				PlayerData.UserCharacterItem Maincharacteritem =
					PlayerData.instance.GetUserCharacterList().Find(
					(PlayerData.UserCharacterItem item) =>
					{
						return item.ItemId == PlayerData.instance.GetCurCharacterID();
					});

				Relay = ActiveCheckRelay(Maincharacteritem);
			}
		}

		if(!Relay)
		{
			// 오프라인모드 or 신년 퀘스트에서는 패배 테스트를 할 수 있도록 하기
			if (!GameDefine.offlineModeWithoutSelectButton && !PlayerData.instance.IsGoldEpisode && !PlayerData.instance.IsBMOEpisode && PlayerData.instance.IsClearEpisodeForRevival())
			{
				StageMgr.instance.SetCurStage(StageInGameContinue.stageObjectName);
			}
			else
			{
				StartCoroutine(popupOpenEpisodeFinish ());
			}
		}
	}

	/// <summary>
	/// A non-null item qualifies when it has no controller, still has HP, or revival is active. It
	/// then becomes the relay character, and the continue-select event is sent with its id.
	/// </summary>
	bool ActiveCheckRelay(PlayerData.UserCharacterItem item)
	{
		var battleManager = BattleManager.Instance as ATBattleManager;
		var charController = battleManager.GetCharacter(item != null ? item.ItemId : 0);
		if(item == null)
			return false;
		if(charController == null || charController.GetNormalizedHP() > 0 || (BattleManager.Instance as ATBattleManager).IsRevival() )
		{
			PlayerData.instance.m_RelayCharacterId = item.ItemId;

			StageInGameTimeCount.type = StageInGameTimeCount.pauseType.Revival;

			ListenerManager.instance.SendDirectEvent("InGameContinue_SelectContinue", PlayerData.instance.m_RelayCharacterId);
			return true;
		}

		return false;
	}

	IEnumerator popupOpenEpisodeFinish ()
	{
		yield return new WaitForSeconds(0.5f);

		OpenResult ();
	}

	/// <summary>
	/// Offline mode without the select button uses the trial result stage; the
	/// OpenUI_StageGameResult event then reaches HandleEvent, which ends the game.
	/// </summary>
	void OpenResult()
	{
		StageMgr.instance.SetCurStage(GameDefine.offlineModeWithoutSelectButton ? "StageResult_TrialMode" : StageResult.stageObjectName);
		ListenerManager.instance.SendDirectEvent("OpenUI_StageGameResult");
	}

	void resetInOrderToStartGame ()
	{
		isAbleToContinueGame = true;

	}
}
