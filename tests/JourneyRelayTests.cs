using System;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The relay runners: at the relay level the lobby puts a second owned runner in its relay slot,
/// the server keeps the choice, and in a run the relay runner takes over when the first falls.
/// </summary>
public class JourneyRelayTests
{
	static void OwnJake(GameServer server)
	{
		server.Record["characterlist"].Add(LitJson.JsonMapper.ToObject("{\"u\": 4, \"i\": 104, \"n\": 1, \"l\": 1, \"e\": 0, \"s\": 0, \"g\": 0, \"b\": 0, \"sk\": \"\"}"));
	}

	[Fact]
	public void ASecondRunnerChosenInTheLobbyTakesOverWhenTheFirstFalls()
	{
		// Level 5 opens the second slot (SecondRelayCharacterLevelLimit).
		GameServer server = StartTests.StartToLobby(s =>
		{
			s.Record["playerlevel"] = 5;
			OwnJake(s);
		});
		try
		{
			// The second slot's picker: Jake's row fills it, and closing the picker sends the line-up.
			Assert.True(Host.Tap("sp_img_TagPlusBtnObj2"));
			EngineLoop.Step();
			ListItemSetMyCharacter jake = Array.Find(UnityEngine.Object.FindObjectsOfType<ListItemSetMyCharacter>(), row => row.m_MyCharIndex == 104);
			jake.transform.Find("Button_Character").GetComponent<Button>().onClick.Invoke();
			Assert.True(Host.Tap("Button_SelectCharacterClose"));
			Stage lobby = MonoSingleton<StageMgr>.instance.GetStageObj("StageLobby").GetComponent<Stage>();
			Assert.True(EngineLoop.RunUntil(() => lobby.GetElement("sp_obj_TagCharDelete2").activeSelf, 10f));
			Assert.Equal("104,0", server.Record["RelayCharacterId"].ToString());
			Assert.Equal("101", server.Record["characterid"].ToString());
			Assert.Equal(104, PlayerData.instance.m_RelayCharacterList[0].ItemId);
			Assert.False(lobby.GetElement("sp_obj_ChooseBox02").activeSelf);

			// In the run Jake takes over from the fallen Finn, and the run ends when he falls too.
			TomInGameManager manager = JourneyRunTests.StartEpisode1();
			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => manager.GetMainCharacter().GetID() == 104 && manager.GetMainCharacter().running, 15f));
			Assert.Equal(manager.GetMainCharacter().GetMaxHP(), manager.GetMainCharacter().GetHP());
			Assert.Equal("StageInGame", MonoSingleton<StageMgr>.instance.CurStageName);
			manager.GetMainCharacter().SetHP(0f);
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageResult", 10f));
			Assert.Equal("101,104", PlayerPrefs.GetString("Relay_PlayedItemId"));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void BelowItsLevelTheRelaySlotStaysLockedAndTellsTheLevel()
	{
		GameServer server = StartTests.StartToLobby(OwnJake);
		try
		{
			Stage lobby = MonoSingleton<StageMgr>.instance.GetStageObj("StageLobby").GetComponent<Stage>();
			Assert.True(lobby.GetElement("sp_obj_LockRealy2").activeSelf);
			Assert.True(Host.Tap("sp_img_TagPlusBtnObj2"));
			Assert.False(lobby.GetElement("sp_obj_SelectCharacterUI").activeSelf);

			// The lock shows the level for two seconds.
			Assert.True(Host.Tap("sp_obj_LockRealy2"));
			Assert.Equal("Relay opens at Lv.5.", StartTests.LobbyText("sp_txt_ChooseText01"));
			Assert.True(lobby.GetElement("sp_obj_ChooseBox02").activeSelf);
			EngineLoop.Run(2.5f);
			Assert.False(lobby.GetElement("sp_obj_ChooseBox02").activeSelf);
			Assert.Equal("0,0", server.Record["RelayCharacterId"].ToString());
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}
}
