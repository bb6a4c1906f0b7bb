using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A new player's first tutorial (TutorialMgr over the tutorial sheet): from the first login
/// through its run and out of it, step by step as the player does what each asks.
/// </summary>
public class TutorialTests
{
	static int Step()
	{
		TutorialInfo info = MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo();
		return info == null ? 0 : info.Step;
	}

	static string Text(string stage)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement("sp_txt_Tutorial").GetComponent<Text>().text;
	}

	[Fact]
	public void ANewPlayersTutorialLeadsThroughARunAndTheCharacterScreenOnce()
	{
		GameServer server = StartTests.Start();
		try
		{
			// The first login goes into the tutorial's run; at the pillar it waits for a touch, which
			// jumps.
			Assert.True(EngineLoop.RunUntil(() => Step() == 3, 30f));
			Assert.Equal("StageInGame", MonoSingleton<StageMgr>.instance.CurStageName);
			Assert.Equal("A pillar ahead! Tap the screen to jump over it.", Text("StageInGame"));
			Assert.True(Timer.IsPause());
			Host.Command("touch");

			// Through the battle portal, past the monsters, then a lane change asked for.
			Assert.True(EngineLoop.RunUntil(() => Step() == 7, 20f));
			Assert.Equal(ATBattleManager.MODE.BATTLE, ((ATBattleManager)Tangent.Game.BattleManager.Instance).GetMode());
			Assert.Equal(LocalizationMgr.GetMessage(15305), Text("StageInGame"));
			Input.TapKey(KeyCode.RightArrow);
			Assert.True(EngineLoop.RunUntil(() => Step() == 9, 5f));
			Host.Command("touch");

			// Out of the run, on the tutorial's overlay: only the button it names opens.
			Assert.True(EngineLoop.RunUntil(() => Step() == 11, 5f));
			Assert.Equal("StageLobby", MonoSingleton<StageMgr>.instance.CurStageName);
			Assert.Equal("Tap Character to meet your runner.", Text("StageOutGameTutorial"));
			Assert.True(Host.Tap("Button_Run"));
			Assert.Equal(string.Empty, MonoSingleton<StageMgr>.instance.CurPopupName);
			Assert.True(Host.Tap("Button_Character"));
			Assert.True(EngineLoop.RunUntil(() => Step() == 12, 5f));
			EngineLoop.Step();
			ListItemSetCharacterSkill skill = System.Array.Find(Object.FindObjectsOfType<ListItemSetCharacterSkill>(), row => row.AbilityItemID.ItemAbilityId == 10101);
			skill.sp_obj_PieceBuy.GetComponent<Button>().onClick.Invoke();
			// Its last step waits for a touch of the screen: a tap on a button is one.
			Assert.True(EngineLoop.RunUntil(() => Step() == 13, 5f));
			Assert.True(Host.Tap("Button_Lobby"));
			Assert.True(EngineLoop.RunUntil(() => Step() == 0 && !MonoSingleton<StageMgr>.instance.GetStageObj("StageOutGameTutorial").activeSelf, 5f));
			Assert.Equal(4000L, PlayerData.instance.Coin);
			Assert.Empty(EngineLoop.Exceptions);

			// Done, it does not come back: the game started again goes to the lobby.
			StartTests.StartGame();
			StartTests.WaitForLobby();
			Assert.Equal(0, Step());
		}
		finally
		{
			server.Stop();
		}
	}
}
