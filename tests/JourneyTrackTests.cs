using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The track of each episode that the episode table lists, from the run's lobby: the pieces of the
/// pool groups that PlatformPoolManager loads for it, laid in the order of its stages' maps.
/// </summary>
public class JourneyTrackTests
{
	/// <summary>
	/// From the lobby: the run's lobby of the episode (on the BMO map: its help popup closed and
	/// Finn picked) and its start button; runs the frames until the run plays.
	/// </summary>
	internal static TomInGameManager StartEpisode(int episodeId)
	{
		PlayerData.instance.CurEpisodeID = episodeId;
		MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobbyWithoutRanking", null, s => { }, false);
		if (EpisodeTableMgr.instance.CheckBMOMap(episodeId))
		{
			StartTests.Answer("StageBMOPopup", "sp_obj_Confirm");
			Assert.True(Host.Tap("sp_obj_FinnBtn"));
		}
		Assert.True(Host.Tap("Button_AdventureRun"));
		TomInGameManager manager = null;
		Assert.True(EngineLoop.RunUntil(() => (manager = InGameManager.Instance as TomInGameManager) != null && manager.isPlaying, 30f), "episode " + episodeId + " did not start");
		return manager;
	}

	[Fact]
	public void EachEpisodeRunsOnItsOwnPiecesAndEndsOnItsLastMap()
	{
		List<int> episodes = null;
		for (int i = 0; episodes == null || i < episodes.Count; ++i)
		{
			GameServer server = StartTests.StartToLobby();
			try
			{
				episodes = episodes ?? new List<int>(EpisodeTableMgr.instance.GetEpisodeList().Keys);
				int id = episodes[i];
				TomRunnerController runner = StartEpisode(id).GetMainCharacter();
				var battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
				var maps = new List<string>(EpisodeTableMgr.instance.GetEpisodeMapNames(id, false));
				var seen = new HashSet<string>();
				var groups = new HashSet<PlatformBuilder.PLATFORM_ARRANGE_TYPE>();
				OngoingGameData run = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData();
				string clearedOn = null;
				bool cleared = EngineLoop.RunUntil(() =>
				{
					runner.isInvincible = true;
					PlatformNode under = DynamicPlatform.Instance.GetNode(runner.GetPosition());
					if (under != null && battle.GetMode() != ATBattleManager.MODE.BATTLE && battle.GetMode() != ATBattleManager.MODE.BOSS)
					{
						seen.Add(under.GetPlatformName());
						groups.Add(under.GetGroupType());
						clearedOn = clearedOn ?? (run.isClearEpisode ? under.GetPlatformName() : null);
					}
					return MonoSingleton<StageMgr>.instance.CurStageName == "StageResult";
				}, 90f);
				// Out of a battle it runs on the episode's maps alone, each of its kingdom's group; a
				// story episode's last map holds the magic stone that clears it, the BMO map's its
				// BMO, the gold map's the magic stone that its pattern lays last.
				Assert.Subset(new HashSet<string>(maps), seen);
				Assert.DoesNotContain(PlatformBuilder.PLATFORM_ARRANGE_TYPE.Max, groups);
				Assert.True(runner.GetPosition().z > 200f);
				Assert.True(cleared, "episode " + id);
				Assert.Equal(maps[maps.Count - 1], clearedOn);
				Assert.True(run.isClearEpisode);
				Assert.Empty(EngineLoop.Exceptions);
			}
			finally
			{
				server.Stop();
			}
		}
	}

	[Fact]
	public void ABattlePortalOnTheTrackLeadsIntoTheBattleWhoseExitPortalLeadsBackToTheRunWhichClearsAtItsGoal()
	{
		GameServer server = StartTests.StartToLobby();
		float smallChance = TomInGameManager.ingameSetting.sPortalChance;
		try
		{
			// Episode 2 opens on the ice kingdom's portal piece, whose pattern holds a battle portal,
			// here the big one of the two that the builder picks from.
			TomInGameManager.ingameSetting.sPortalChance = -1f;
			TomRunnerController runner = StartEpisode(2).GetMainCharacter();
			runner.isInvincible = true;
			var battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
			Assert.True(EngineLoop.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.BATTLE, 10f));
			Assert.Equal(1, battle.GetEnterModeNumber());
			Assert.True(EngineLoop.RunUntil(() => battle.GetAllEnemies().Count > 0, 2f));
			float timeUp = Time.time + battle.GetRemainingTimeForCurrentMode();

			// The runner, moved to a side lane, fights the waves to the exit portal, which spans the
			// lanes, before the mode's time is up; the portal leads back to the episode's track, on
			// which it runs on to its magic stone: the pieces that it had not run before the battle
			// come again, so it clears with the distance bar full.
			Input.TapKey(KeyCode.RightArrow);
			EngineLoop.Run(0.5f);
			Assert.Equal(DynamicPlatform.widthPerLine, runner.GetPosition().x, 2);
			Assert.True(EngineLoop.RunUntil(() =>
			{
				runner.isInvincible = true;
				return battle.GetMode() == ATBattleManager.MODE.NORMAL;
			}, 40f));
			Assert.True(Time.time < timeUp);
			Assert.Empty(battle.GetAllEnemies());
			Assert.NotNull(DynamicPlatform.Instance.GetNode(runner.GetPosition()));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode, 30f));
			Assert.Equal(1f, battle.GetNormalizedGoalDistance());
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult", 10f));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			TomInGameManager.ingameSetting.sPortalChance = smallChance;
			server.Stop();
		}
	}

	[Fact]
	public void TheDesertsBossPortalLeadsToTheBossWhoseHPGoesDownAsItIsHitUntilItIsBeaten()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			// Episode 11 opens on the desert's portal piece, whose pattern holds the boss portal.
			TomRunnerController runner = StartEpisode(11).GetMainCharacter();
			var battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
			Tangent.Game.InGameObject boss = null;
			Assert.True(EngineLoop.RunUntil(() =>
			{
				runner.isInvincible = true;
				boss = battle.GetAllEnemies().Find(e => e.name == "DesertBoss");
				return boss != null;
			}, 15f));
			Assert.Equal(ATBattleManager.MODE.BOSS, battle.GetMode());
			Assert.True(EngineLoop.RunUntil(() => boss.GetHP() < boss.GetMaxHP(), 10f));
			Assert.True(EngineLoop.RunUntil(() =>
			{
				runner.isInvincible = true;
				return boss.IsDead();
			}, 25f));

			// Then the run goes back over the exit portal, or at the mode's time, to the desert, and
			// clears at its end.
			Assert.True(EngineLoop.RunUntil(() =>
			{
				runner.isInvincible = true;
				return MonoSingleton<StageMgr>.instance.CurStageName == "StageResult";
			}, 60f));
			Assert.True(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ARunnerKilledInABattleEndsTheRunWithItsResultAndTheNextRunHasAFreshRunner()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			TomInGameManager manager = StartEpisode(2);
			TomRunnerController runner = manager.GetMainCharacter();
			var battle = (ATBattleManager)Tangent.Game.BattleManager.Instance;
			Assert.True(EngineLoop.RunUntil(() => battle.GetMode() == ATBattleManager.MODE.BATTLE, 10f));
			runner.SetHP(1f);
			Assert.True(EngineLoop.RunUntil(() => runner.IsDead(), 20f));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult", 5f));
			Assert.False(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);

			// The result ended the run: its time stands still in the lobby.
			Assert.Equal(InGameManager.STATE.END_INGAME, manager.GetState());
			Assert.False(battle.IsBattling());
			float played = manager.GetElapsedInGameTime();
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageLobby", 10f));
			EngineLoop.Run(2f);
			Assert.Equal(played, manager.GetElapsedInGameTime());

			// The next run starts with a runner of its own, alive and whole, and plays.
			TomRunnerController next = StartEpisode(2).GetMainCharacter();
			Assert.NotSame(runner, next);
			Assert.InRange(next.GetHP(), next.GetMaxHP() - 1f, next.GetMaxHP());
			EngineLoop.Run(1f);
			Assert.True(next.running);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void TheBMOMapsRunTurnsItsCoinsIntoBMOCoinsThatTheResultShowsAndTheRecordKeeps()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			// On Finn, picked in the map's lobby, the runner gathers BMO coins where the patterns
			// lay coins and stars, up to the BMO at the end of the last map.
			TomRunnerController runner = StartEpisode(EpisodeTableMgr.BMOMapID).GetMainCharacter();
			runner.isInvincible = true;
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult", 60f));
			OngoingGameData run = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData();
			Assert.True(run.isClearEpisode);
			Assert.True(run.bmoCoin > 0);
			Assert.Equal(0, run.Coin);
			Assert.Equal(0L, run.Score);
			Assert.Equal(run.bmoCoin.ToString("#,##0"), MonoSingleton<StageMgr>.instance.GetStageObj("StageResult").GetComponent<StageResult>().sp_txt_Coincount.text);

			// GameResult adds them to the player's BMO coins.
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => PlayerData.instance.m_bmoCoin == 10 + run.bmoCoin, 10f));
			Assert.Equal((10 + run.bmoCoin).ToString(), server.Record["b_coin"].ToString());
			Assert.Equal("5000", server.Record["ci"].ToString());
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void TheGoldMapsRunCollectsItsPatternsCoinsUpToItsMagicStoneAndTheRecordKeepsThemWithTheClearBonus()
	{
		GameServer server = StartTests.StartToLobby();
		try
		{
			// The whole run is in the coin mode: the gold map's pattern lays rows of coins, then the
			// magic stone on the episode's last map, which clears it.
			StartEpisode(EpisodeTableMgr.GoldMapID).GetMainCharacter().isInvincible = true;
			Assert.Equal(ATBattleManager.MODE.COIN, ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMode());
			OngoingGameData run = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData();
			Assert.True(EngineLoop.RunUntil(() => run.isClearEpisode, 30f));
			int collected = run.Coin;
			Assert.True(collected > 0);
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult", 10f));

			// The result adds the GoldMap setting's clear bonus (50 percent) and shows the gold clear.
			StageResult result = MonoSingleton<StageMgr>.instance.GetStageObj("StageResult").GetComponent<StageResult>();
			Assert.Equal(collected + collected / 2, run.Coin);
			Assert.Equal(0L, run.Score);
			Assert.True(result.sp_obj_GoldClear.activeSelf);
			Assert.Equal(run.Coin.ToString("#,##0"), result.sp_txt_Coincount.text);

			// GameResult adds them to the player's coins.
			Assert.True(Host.Tap("Button_OK"));
			Assert.True(EngineLoop.RunUntil(() => server.Record["ci"].ToString() == (5000 + run.Coin).ToString(), 10f));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}
}
