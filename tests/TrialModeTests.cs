using System;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// Trial mode, played on a device with no network: the start, the trial map, a run with the
/// episode's preset and back to the map; and the offline player data stream (Local_PlayerDataStream)
/// whose record on the device it rests on.
/// </summary>
public class TrialModeTests
{
	const string Map = "StageEpisodeMapAdv_TrialMode";

	/// <summary>
	/// The start as host/ runs it on a device with no network, from the no-network panel's trial
	/// button to the trial map; a first start answers the terms popup, and each start on the day
	/// the age was given the age popup.
	/// </summary>
	static void StartTrial(bool firstStart)
	{
		EngineLoop.Reset();
		Host.BuildScene();
		Assert.True(EngineLoop.RunUntil(() => Host.Tap("sp_btn_TrialMode"), 30f));
		// The box opens before the message sheet is loaded: its buttons read the start's texts.
		Assert.Equal("Yes", JourneySocialTests.Text("StageBasicPopup", "sp_txt_Yes"));
		Assert.Equal("No", JourneySocialTests.Text("StageBasicPopup", "sp_txt_No"));
		StartTests.Answer("StageBasicPopup", "Button_Yes");
		if (firstStart)
		{
			StartTests.Answer("StageTermsOfUse", "Button_OK");
			Assert.True(Host.Tap("Button_AgeUp"));
		}
		StartTests.Answer("StageAgePopup", "Button_OK");
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == Map, 60f), "the trial map did not open");
		EngineLoop.Step(); // the episode buttons start
	}

	static GameObject MapObject(string name)
	{
		foreach (Transform t in MonoSingleton<StageMgr>.instance.GetStageObj(Map).GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
				return t.gameObject;
		}
		return null;
	}

	static int Hearts()
	{
		int hearts = 0;
		for (int i = 1; i <= 5; i++)
			hearts += MapObject("sp_obj_heart" + i).activeSelf ? 1 : 0;
		return hearts;
	}

	static bool Locked(int episode)
	{
		return MapObject("sp_obj_btnEp" + episode).transform.Find("ListItemEpisodeMapBtn(Clone)/sp_obj_lock").gameObject.activeSelf;
	}

	/// <summary>
	/// Taps the episode on the map and runs the frames until its run plays.
	/// </summary>
	static TomInGameManager Run(int episode)
	{
		Assert.True(Host.Tap("sp_obj_btnEp" + episode + "/sp_obj_Button_Episode"));
		TomInGameManager manager = null;
		Assert.True(EngineLoop.RunUntil(() => (manager = InGameManager.Instance as TomInGameManager) != null && manager.isPlaying, 30f), "the run did not start");
		return manager;
	}

	/// <summary>
	/// From the trial result, its OK button back to the map.
	/// </summary>
	static void BackToMap()
	{
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult_TrialMode", 90f), "no result");
		Assert.True(Host.Tap("Button_OK"));
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == Map && !PlayerData.instance.IsAnimationing(), 10f));
	}

	[Fact]
	public void WithNoNetworkTheTrialRunsAnEpisodeAndTheDeviceKeepsItsProgressAndHearts()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		try
		{
			EngineLoop.Reset();
			PlayerPrefs.DeleteAll();
			Host.BuildScene();
			// The no-network panel: connecting online answers that there is still no network.
			Assert.True(EngineLoop.RunUntil(() => Host.Tap("sp_btn_OnlineConnect"), 30f));
			Assert.Equal("StageBasicPopup", MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.Equal(GameDefine.PopupErrorTextWhenTryToNotNetwork, MonoSingleton<StageMgr>.instance.GetStageObj("StageBasicPopup").GetComponent<Stage>().GetElement("sp_txt_Text").GetComponent<UnityEngine.UI.Text>().text);
			// No request waits on the panel: no loading indicator over it.
			Assert.False(MonoSingleton<StageMgr>.instance.GetStageObj(GameDefine.StageLoadingIndicatorName).activeSelf);

			StartTrial(true);
			Assert.Equal(5, Hearts());
			Assert.True(Locked(2));

			// Episode 1 runs with its preset's runner (Finn or Jake) and spends a heart; its goal
			// opens episode 2 on the map.
			TomInGameManager manager = Run(1);
			Assert.Contains(PlayerData.instance.GetCurCharacterID(), new[] { 101, 104 });
			Assert.Same(manager.GetMainCharacter(), (Tangent.Game.BattleManager.Instance as ATBattleManager).GetCharacter(PlayerData.instance.GetCurCharacterID()));
			manager.GetMainCharacter().isInvincible = true;
			BackToMap();
			Assert.Equal(4, Hearts());
			Assert.False(Locked(2));
			Assert.True(Locked(3));
			Assert.Equal(2, PlayerData.instance.CurEpisodeID);

			// A second start of the same device keeps them; episode 2 runs Jake, its preset's.
			StartTrial(false);
			Assert.Equal(4, Hearts());
			Assert.False(Locked(2));
			Assert.True(Locked(3));
			Run(2);
			Assert.Equal(104, PlayerData.instance.GetCurCharacterID());

			// Given up, each run still spends its heart; with none left an episode does not start.
			for (int hearts = 3; hearts >= 0; hearts--)
			{
				if (hearts < 3)
					Run(1);
				Assert.True(Host.Tap("Button_Pause"));
				Assert.True(Host.Tap("Button_Quit"));
				Assert.True(Host.Tap("Button_Yes"));
				BackToMap();
				Assert.Equal(hearts, Hearts());
			}
			Assert.True(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
			EngineLoop.Run(1f);
			Assert.Equal(Map, MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.Equal("StageBI", MonoSingleton<StageMgr>.instance.CurStageName);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			GameDefine.offlineModeWithoutSelectButton = false;
		}
	}

	/// <summary>
	/// A start of the device without its screens: the design tables, then the offline stream's
	/// login, which reads the device's record (or makes it).
	/// </summary>
	static PlayerDataMgr OfflineLogin()
	{
		EngineLoop.Reset();
		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));
		PlayerDataMgr mgr = MonoSingleton<PlayerDataMgr>.instance;
		mgr.CreatePlayerDataSteam(false);
		Assert.True(Send(cb => mgr.CheckLogin(string.Empty, cb)));
		return mgr;
	}

	/// <summary>
	/// The device answers at once.
	/// </summary>
	static bool Send(Action<AbstractPlayerDataStream.OnResult> request)
	{
		bool? result = null;
		request((p, success) => result = success);
		return result.Value;
	}

	static bool Result(PlayerDataMgr mgr, long score, int distance)
	{
		return Send(cb => mgr.GameResult(0, string.Empty, 0f, score, 0, string.Empty, string.Empty, string.Empty, null, null, 0, 0, 0, 1, null, distance, cb));
	}

	[Fact]
	public void TheFirstLoginMakesTheRecordThatTheRequestsChangeAndTheNextLoginReads()
	{
		PlayerPrefs.DeleteAll();
		PlayerDataMgr mgr = OfflineLogin();
		PlayerData data = PlayerData.instance;
		Assert.Equal(5, data.m_TrialHeart);
		Assert.Equal(1, data.CurEpisodeID);
		Assert.Empty(data.GetUserCharacterList());
		// Each episode's goal quest, at 0 until its goal is reached.
		Assert.Equal(0, data.GetQuestData(20115).Value);
		Assert.Equal(0, data.GetQuestData(20315).Value);

		// The preset's characters are bought for nothing, each once: one bought again stays as it is.
		Assert.True(Send(cb => mgr.BuyCharacter(104, 0, cb)));
		Assert.True(Send(cb => mgr.BuyCharacter(101, 0, cb)));
		Assert.True(Send(cb => mgr.BuyCharacter(104, 0, cb)));
		Assert.Equal(2, data.GetUserCharacterList().Count);
		Assert.Equal(1, data.GetCharacterUID(104));
		Assert.Equal(2, data.GetCharacterUID(101));

		// The runners: a relay list replaces the line-up, "0" keeps it.
		Assert.True(Send(cb => mgr.ChoiceCharacter(data.GetUserCharacterInfo(104), "101,0", false, cb)));
		Assert.True(Send(cb => mgr.ChoiceCharacter(data.GetUserCharacterInfo(104), "0", false, cb)));
		Assert.Equal(104, data.GetCurCharacterID());
		Assert.Equal(new[] { 101, 0 }, data.m_CurCharacterItemIDs);

		Assert.True(Send(cb => mgr.GameStart(0, 2, 104, null, cb)));
		Assert.Equal(4, data.m_TrialHeart);
		List<UserBehavior> quests = new List<UserBehavior> { new UserBehavior(QuestTableMgr.PostconditionType.Achieve_Episode, 20115, 0, 1), new UserBehavior(QuestTableMgr.PostconditionType.ReachCount_PlayInGame, 1001, 0, 1) };
		Assert.True(Send(cb => mgr.UpdateQuest(quests, cb)));
		Assert.Equal(1, data.GetQuestData(20115).Value);
		// The best score, the longest distance, and the scores added up.
		Assert.True(Result(mgr, 300, 1));
		Assert.True(Result(mgr, 200, 2));
		Assert.Equal(300, data.GetMyEpisode_BestScore(1));
		Assert.Equal(500, data.GetMyEpisodeAccumulatedScore(1));

		// The next start of the device reads it all again.
		OfflineLogin();
		data = PlayerData.instance;
		Assert.Equal(4, data.m_TrialHeart);
		Assert.Equal(2, data.CurEpisodeID);
		Assert.Equal(104, data.GetCurCharacterID());
		Assert.Equal(101, data.m_RelayCharacterList[0].ItemId);
		Assert.Equal(1, data.GetQuestData(20115).Value);
		Assert.Equal(1, data.GetQuestData(1001).Value);
		Assert.Equal(300, data.GetMyEpisode_BestScore(1));
		Assert.Equal(500, data.GetMyEpisodeAccumulatedScore(1));
		Assert.Equal(2, data.GetMyEpisodeDistance(1).LongestDistance);
		Assert.True(data.IsClearMap(1));
		// Offline play sends nothing else, and anything else fails.
		Assert.False(Send(cb => mgr.GetMailList(cb)));
	}
}
