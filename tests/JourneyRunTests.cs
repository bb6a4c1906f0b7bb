using ElsarixFramework;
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
	/// frames until the run plays.
	/// </summary>
	static TomInGameManager StartEpisode1()
	{
		Assert.True(Host.Tap("Button_Run"));
		EngineLoop.Step();
		Assert.True(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
		EngineLoop.Step();
		Assert.True(Host.Tap("Button_AdventureRun"));
		TomInGameManager manager = null;
		Assert.True(EngineLoop.RunUntil(() => (manager = InGameManager.Instance as TomInGameManager) != null && manager.isPlaying, 30f), "the run did not start");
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
			TomInGameManager manager = StartEpisode1();
			TomRunnerController runner = manager.GetMainCharacter();
			Assert.Equal(0f, runner.GetPosition().x);

			// The arrow keys move the runner a lane over and make it jump.
			Input.TapKey(KeyCode.RightArrow);
			EngineLoop.Run(0.5f);
			Assert.Equal(DynamicPlatform.widthPerLine, runner.GetPosition().x, 2);
			Input.TapKey(KeyCode.UpArrow);
			EngineLoop.Run(0.3f);
			Assert.True(runner.GetPosition().y > 1f);

			// The runner reaches the magic stone on the last map, and the result follows.
			Assert.True(EngineLoop.RunUntil(() => StageIs("StageResult"), 60f));
			OngoingGameData run = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData();
			Assert.True(run.isClearEpisode);
			Assert.True(run.Coin > 0 && run.Score > 200 && run.playerExp > 0);
			Assert.True(EngineLoop.RunUntil(() => StageText("StageResult", "sp_txt_ScoreDigit") == run.Score.ToString("#,##0"), 10f));
			Assert.True(EngineLoop.RunUntil(() => StageText("StageResult", "sp_txt_XPcount") == run.playerExp.ToString("#,##0"), 10f));
			Assert.Equal(run.Coin.ToString("#,##0"), StageText("StageResult", "sp_txt_Coincount"));

			// GameResult: the server adds the coins and the exp and keeps the best score.
			Assert.True(Host.Tap("Button_OK"));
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
}
