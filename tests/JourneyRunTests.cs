using ElsarixFramework;
using Tangent.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The run, from the lobby's Run button: the episode map, the run's lobby, the start against the
/// game server's stand-in, the run over the built track, the continue offer, the result and the
/// record the server keeps.
/// </summary>
public class JourneyRunTests
{
	/// <summary>
	/// From the lobby: Run, episode 1 on the map, the run's lobby and its start button; runs the
	/// frames until the run plays, outside the tutorial.
	/// </summary>
	internal static TomInGameManager StartEpisode1()
	{
		Assert.True(Host.Tap("Button_Run"));
		EngineLoop.Step();
		Assert.True(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
		EngineLoop.Step();
		Assert.True(Host.Tap("Button_AdventureRun"));
		TomInGameManager manager = null;
		Assert.True(EngineLoop.RunUntil(() => (manager = InGameManager.Instance as TomInGameManager) != null && manager.isPlaying, 30f), "the run did not start");
		Assert.False(manager.IsTutorial());
		return manager;
	}

	static string StageText(string stage, string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement(name).GetComponent<Text>().text;
	}

	static bool StageIs(string name)
	{
		return MonoSingleton<StageMgr>.instance.CurStageName == name;
	}

	[Fact]
	public void RunFromTheLobbyToTheGoalShowsTheResultAndTheServerKeepsIt()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			string materials = server.Record["materiallist"].ToJson();
			TomInGameManager manager = StartEpisode1();
			TomRunnerController runner = manager.GetMainCharacter();
			Assert.Equal(0f, runner.GetPosition().x);
			// The map and the run's lobby closed for the run: their buttons no longer answer.
			Assert.False(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
			Assert.False(Host.Tap("Button_AdventureRun"));

			// The arrow keys move the runner a lane over and make it jump.
			Input.TapKey(KeyCode.RightArrow);
			EngineLoop.Run(0.5f);
			Assert.Equal(DynamicPlatform.widthPerLine, runner.GetPosition().x, 2);
			Input.TapKey(KeyCode.UpArrow);
			EngineLoop.Step();
			Assert.NotEqual(TomRunnerController.JUMPTYPE.NONE, runner.GetJumpType());
			EngineLoop.Run(1f);
			// A mystery box just before the runner, as the builder lays one, is picked up.
			DynamicPlatform.Instance.m_builder.AddItem(runner.GetPosition() + Vector3.forward, "MysteryBox", null);
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<OngoingGameDataMgr>.instance.GetMysteryBoxCount() == 1, 2f));

			// Kept from harm (the damage rules have tests of their own), the runner reaches the
			// magic stone on the last map, and the result follows.
			runner.isInvincible = true;
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageResult"), 60f));
			OngoingGameData run = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData();
			Assert.True(run.isClearEpisode);
			Assert.True(run.Coin > 0 && run.Score > 200 && run.playerExp > 0);
			Assert.True(EngineLoop.RunUntil(() => StageText("StageResult", "sp_txt_ScoreDigit") == run.Score.ToString("#,##0"), 10f));
			Assert.True(EngineLoop.RunUntil(() => StageText("StageResult", "sp_txt_XPcount") == run.playerExp.ToString("#,##0"), 10f));
			Assert.Equal(run.Coin.ToString("#,##0"), StageText("StageResult", "sp_txt_Coincount"));
			// The run's score quests are listed, finishing the course among them (Assets/Tables/11.json).
			Assert.True(EngineLoop.RunUntil(() => System.Array.Exists(MonoSingleton<StageMgr>.instance.GetStageObj("StageResult").GetComponentsInChildren<ListItemScoreQuest>(), quest => quest.sp_txt_questName.text == "Run 100% of the course"), 10f));

			// GameResult: the server adds the coins and the exp, keeps the best score and opens the
			// box into one of the episode's best rewards.
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StagePopupResultBoxOpen", 10f));
			Assert.Equal(1, server.Record["treasurelist"].Count);
			ItemInfo reward = ItemTableMgr.instance.GetItemData((int)server.Record["treasurelist"][0]["i"]);
			Assert.Contains(reward.ItemId, EpisodeTableMgr.instance.GetEpisodeInfo(1).BestRewardItem);
			Assert.Equal(reward.Name, StageText("StagePopupResultBoxOpen", "sp_txt_TreName"));
			// The run's coins are the record's coins, and none of its pick-ups a material.
			Assert.Equal(materials, server.Record["materiallist"].ToJson());
			Assert.True(Host.Tap("sp_btn_ConfirmBtn"));
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageLobby"), 10f));
			EngineLoop.Run(1f);
			Assert.Equal((5000 + run.Coin).ToString("#,##0"), StartTests.LobbyText("sp_txt_coin"));
			// GameStart spent a heart.
			Assert.Equal("4", StartTests.LobbyText("sp_txt_stamina"));
			Assert.NotEqual("Lv.1", StartTests.LobbyText("sp_txt_playerlevel"));
			Assert.Equal(run.TotalScore.ToString(), PlayerData.instance.GetMyEpisodeBestScore(1));
			Assert.Equal((5000 + run.Coin).ToString(), server.Record["ci"].ToString());
			Assert.Equal(run.TotalScore.ToString(), server.Record["myepisodebestscore"][0]["s"].ToString());
			Assert.True(PlayerData.instance.IsClearMap(1));

			// The goal counted toward episode 1's goal quest alone, and the pick-ups toward no
			// purchase.
			Assert.Equal(1, PlayerData.instance.GetQuestData(20115).Value);
			Assert.Equal(0, PlayerData.instance.GetQuestData(20215).Value);
			Assert.Equal(0, PlayerData.instance.GetQuestData(1003).Value);

			// The goal met episode 1's open condition, so its end made episode 2 the player's and the
			// map opens it, past the level-up, once: one Back reaches the lobby. The map shown again
			// keeps it open (episode 3 locked), and it runs.
			Assert.Equal(2, PlayerData.instance.CurEpisodeID);
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageEpisodeMapAdv" && !PlayerData.instance.IsAnimationing(), 10f));
			Assert.True(Host.Tap("Button_Back"));
			Assert.Equal(string.Empty, MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.True(Host.Tap("Button_Run"));
			EngineLoop.Step();
			Assert.True(Host.Tap("sp_obj_btnEp3/sp_obj_Button_Episode"));
			EngineLoop.Step();
			Assert.Equal("StageEpisodeMapAdv", MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.True(Host.Tap("sp_obj_btnEp2/sp_obj_Button_Episode"));
			Assert.Equal("StageAdventureRunLobbyWithoutRanking", MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.True(Host.Tap("Button_AdventureRun"));
			Assert.True(EngineLoop.RunUntil(() => (manager = InGameManager.Instance as TomInGameManager) != null && manager.isPlaying, 30f), "episode 2 did not start");

			// Episode 2's goal meets its own open condition: the map then opens episode 3, after the
			// boxes that the run may have picked up.
			Assert.True(EngineLoop.RunUntil(() =>
			{
				manager.GetMainCharacter().isInvincible = true;
				return StageIs("StageResult");
			}, 90f));
			int boxes = MonoSingleton<OngoingGameDataMgr>.instance.GetMysteryBoxCount();
			Assert.True(Host.Tap("Button_OK"));
			// They open one at a time, each to its confirm.
			for (int i = 0; i < boxes; ++i)
				Assert.True(EngineLoop.RunUntil(() => Host.Tap("sp_btn_ConfirmBtn"), 10f));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StagePlayerLevelUp", 10f));
			Assert.Equal(3, PlayerData.instance.CurEpisodeID);
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageEpisodeMapAdv" && !PlayerData.instance.IsAnimationing(), 10f));
			Assert.Equal(1, PlayerData.instance.GetQuestData(20215).Value);
			Assert.True(Host.Tap("sp_obj_btnEp3/sp_obj_Button_Episode"));
			Assert.Equal("StageAdventureRunLobbyWithoutRanking", MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void TheSkillKeyUsesTheRunnersSkillAsBubblegumsBananaGuards()
	{
		GameServer server = StartTests.StartToLobby(s =>
		{
			s.Record["characterlist"].Add(LitJson.JsonMapper.ToObject("{\"u\": 4, \"i\": 103, \"n\": 1, \"l\": 1, \"e\": 0, \"s\": 0, \"g\": 0, \"b\": 0, \"sk\": \"\"}"));
			s.Record["characterid"] = 103;
		});
		try
		{
			TomRunnerController runner = StartEpisode1().GetMainCharacter();
			Assert.Equal(103, runner.GetID());
			// As after a battle, the skill stops and its cool time starts again.
			runner.OnPauseAbility(true);
			runner.OnPauseAbility(false);
			int guards = Object.FindObjectsOfType<ATRushNCrusher>().Length;

			// Space uses the runner's skill before its cool time is over: Bubblegum's (grade 2)
			// puts two rows of three banana guards around her.
			Input.TapKey(KeyCode.Space);
			EngineLoop.Step();
			Assert.Equal(guards + 6, Object.FindObjectsOfType<ATRushNCrusher>().Length);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ContinueIsPaidByAnAdThenWithCashOrDeclined()
	{
		// The continue is offered once the episode that the config names (3) is cleared: the record
		// has the run of its two milestones.
		GameServer server = StartTests.StartToLobby(s => s.Record["myepisodebestscore"].Add(LitJson.JsonMapper.ToObject("{\"e\": 3, \"s\": 900, \"d\": 2, \"a\": 900}")));
		try
		{
			TomInGameManager manager = StartEpisode1();

			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGameContinue"), 5f));
			// The first revival is paid by the ad, which the stand-in plays to its end.
			Assert.True(Host.Tap("Button_1st"));
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGame") && manager.GetMainCharacter().running, 15f));
			Assert.Equal(manager.GetMainCharacter().GetMaxHP(), manager.GetMainCharacter().GetHP());

			// The next one costs cash, asked first.
			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGameContinue"), 5f));
			Assert.True(Host.Tap("Button_1st"));
			Assert.True(Host.Tap("Button_Yes"));
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGame") && manager.GetMainCharacter().running, 15f));
			Assert.Equal(100 - 2 * ConfigTableMgr.instance.GetConfigData("Relay_Dia"), PlayerData.instance.Cash);
			Assert.Equal(PlayerData.instance.Cash.ToString(), server.Record["cs"].ToString());

			// Declined, the run ends with its result.
			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGameContinue"), 5f));
			Assert.True(Host.Tap("Button_Cancel"));
			Assert.True(StageIs("StageResult"));
			Assert.False(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void PauseHoldsTheRunUntilTheCountAndGivingUpEndsItBeforeANextRunThatPlays()
	{
		// Level 2 at 280 exp: the first give-up's 30 reach level 3 (300), the second's stay below 4 (600).
		// The login popups are answered first: while they wait, the back key does nothing.
		GameServer server = JourneySocialTests.QuietLobby(s =>
		{
			s.Record["playerlevel"] = 2;
			s.Record["playerexp"] = 280;
		});
		try
		{
			TomInGameManager manager = StartEpisode1();
			TomRunnerController runner = manager.GetMainCharacter();
			// The back key pauses as the pause button does: the runner and the in-game clock that
			// the battles go on stand still.
			Host.Command("back");
			EngineLoop.Step();
			Assert.True(MonoSingleton<StageMgr>.instance.GetStageObj("StageInGamePause").activeSelf);
			float z = runner.GetPosition().z;
			float clock = TimeManager.time;
			EngineLoop.Run(2f);
			Assert.Equal(z, runner.GetPosition().z);
			Assert.Equal(clock, TimeManager.time, 3);

			// Going on counts 3, 2, 1 before the runner runs again.
			Assert.True(Host.Tap("Button_Continue"));
			EngineLoop.Run(2f);
			Assert.True(StageIs("StageInGameTimeCount"));
			Assert.Equal(z, runner.GetPosition().z);
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageInGame"), 2f));
			EngineLoop.Run(1f);
			Assert.True(runner.GetPosition().z > z + 5f);

			// Giving up, once asked, ends the run with its result, which stays: the runner stops where
			// it is, unhurt from then on, past the time the goal would take, and the episode is not
			// cleared.
			Assert.True(Host.Tap("Button_Pause"));
			EngineLoop.Step();
			Assert.True(Host.Tap("Button_Quit"));
			Assert.True(Host.Tap("Button_Yes"));
			Assert.True(StageIs("StageResult"));
			Assert.Equal(InGameManager.STATE.END_INGAME, manager.GetState());
			Vector3 givenUp = runner.GetPosition();
			float hp = runner.GetHP();
			EngineLoop.Run(20f);
			Assert.True(StageIs("StageResult"));
			Assert.Equal(givenUp, runner.GetPosition());
			Assert.Equal(hp, runner.GetHP());
			Assert.False(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);

			// The next run plays, past the level-up, and a key press moves its runner alone.
			Assert.True(Host.Tap("Button_OK"));
			StartTests.Answer("StagePlayerLevelUp", "Button_OK");
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageLobby"), 10f));
			TomRunnerController next = StartEpisode1().GetMainCharacter();
			z = next.GetPosition().z;
			Input.TapKey(KeyCode.RightArrow);
			EngineLoop.Run(1f);
			Assert.True(next.GetPosition().z > z + 5f);
			Assert.Equal(DynamicPlatform.widthPerLine, next.GetPosition().x, 2);
			Assert.Equal(givenUp, runner.GetPosition());

			// Its give-up reaches no new level: its result goes on to the map with no level-up.
			Assert.True(Host.Tap("Button_Pause"));
			EngineLoop.Step();
			Assert.True(Host.Tap("Button_Quit"));
			Assert.True(Host.Tap("Button_Yes"));
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageEpisodeMapAdv", 10f));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void RunsOfTheFirstEpisodesMeetAMysteryBoxNowAndThenWhichTheResultOpens()
	{
		// The sheets' random box lays a mystery box by its drop chance: on the left of episode 1's
		// second grass piece, at the exit of episode 2's battle. Of a few runs of each, one meets a
		// box.
		foreach (int episode in new[] { 1, 2 })
		{
			bool met = false;
			for (int run = 0; run < 40 && !met; ++run)
			{
				GameServer server = StartTests.StartToLobby();
				try
				{
					TomInGameManager manager = JourneyTrackTests.StartEpisode(episode);
					if (episode == 1)
						Input.TapKey(KeyCode.LeftArrow);
					Assert.True(EngineLoop.RunUntil(() =>
					{
						manager.GetMainCharacter().isInvincible = true;
						return StageIs("StageResult");
					}, 90f));
					met = MonoSingleton<OngoingGameDataMgr>.instance.GetMysteryBoxCount() > 0;
					if (met)
					{
						Assert.True(Host.Tap("Button_OK"));
						StartTests.Answer("StagePopupResultBoxOpen", "sp_btn_ConfirmBtn");
						Assert.NotEqual(0, server.Record["treasurelist"].Count);
						Assert.Empty(EngineLoop.Exceptions);
					}
				}
				finally
				{
					server.Stop();
				}
			}
			Assert.True(met, "no run of episode " + episode + " met a mystery box");
		}
	}

	[Fact]
	public void ALockedEpisodeOrNoHeartStartsNoRun()
	{
		// No heart left, the last one spent just now.
		GameServer server = StartTests.StartToLobby(s =>
		{
			s.Record["st"] = 0;
			s.Record["st_at"] = System.DateTime.Now.ToString("s");
		});
		try
		{
			Assert.True(Host.Tap("Button_Run"));
			EngineLoop.Step();
			// Episode 2 waits for episode 1's quest.
			Assert.True(Host.Tap("sp_obj_btnEp2/sp_obj_Button_Episode"));
			EngineLoop.Step();
			Assert.Equal("StageEpisodeMapAdv", MonoSingleton<StageMgr>.instance.CurPopupName);

			Assert.True(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
			EngineLoop.Step();
			Assert.True(Host.Tap("Button_AdventureRun"));
			EngineLoop.Run(1f);
			// The lobby offers the heart shop instead, and GameStart is never sent.
			Assert.Equal("StageBasicPopup", MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.True(StageIs("StageLobby"));
			Assert.Equal("0", server.Record["st"].ToString());
			Assert.False(server.Record.Keys.Contains("playcode"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void BeforeTheRevivalEpisodeAFallEndsTheRunWithItsResult()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			TomInGameManager manager = StartEpisode1();
			EngineLoop.Run(3f);
			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageResult"), 5f));
			Assert.False(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);

			// The result still reaches the server, and the episode stays uncleared.
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageLobby"), 10f));
			Assert.Equal("0", server.Record["playcode"].ToString());
			Assert.False(PlayerData.instance.IsClearMap(1));
			Assert.Equal(1, PlayerData.instance.CurEpisodeID);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}
}
