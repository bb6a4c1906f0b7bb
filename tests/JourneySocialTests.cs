using System;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The lobby's own screens and behaviour, from the lobby through the host: options, language,
/// the back key, mail, attendance, quests and rankings, against the game server's stand-in.
/// </summary>
public class JourneySocialTests
{
	#region Helpers
	/// <summary>
	/// The start to the lobby, its tutorial step ended by a touch; the login popups left to the
	/// caller. The caller stops the server.
	/// </summary>
	static GameServer Lobby()
	{
		GameServer server = StartTests.StartToLobby();
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null, 10f));
		Host.Command("touch");
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null, 10f));
		return server;
	}

	/// <summary>
	/// The lobby with the attendance popups of the login closed.
	/// </summary>
	static GameServer QuietLobby()
	{
		GameServer server = Lobby();
		StartTests.Answer("StageNewbieAttendance", "Close");
		StartTests.Answer("StageAttendance", "Close");
		Assert.True(EngineLoop.RunUntil(() => !StageLobby.instance.didFinishToCheckOpenPopup, 10f));
		Settle();
		return server;
	}

	/// <summary>
	/// Runs until no request is pending: the loading indicator off, and still off after a moment
	/// for a reply that another reply's end hid.
	/// </summary>
	static void Settle()
	{
		GameObject indicator = MonoSingleton<StageMgr>.instance.GetStageObj(GameDefine.StageLoadingIndicatorName);
		for (int i = 0; i < 3; i++)
		{
			EngineLoop.Step();
			Assert.True(EngineLoop.RunUntil(() => !indicator.activeSelf, 10f));
			System.Threading.Thread.Sleep(10);
		}
	}

	static void Tap(string button)
	{
		Assert.True(Host.Tap(button), button + " is not shown");
		Settle();
	}

	static void Back()
	{
		Host.Command("back");
		Settle();
	}

	static string Top
	{
		get { return MonoSingleton<StageMgr>.instance.CurPopupName; }
	}

	static string Text(string stage, string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement(name).GetComponent<Text>().text;
	}
	#endregion

	#region Back key
	[Fact]
	public void BackKeyClosesTheTopPopupThenAsksToQuit()
	{
		GameServer server = QuietLobby();
		try
		{
			Tap("Button_Option");
			Back();
			Assert.Equal(string.Empty, Top);

			Back();
			Assert.Equal("StageBasicPopup", Top);
			Assert.Equal("Quit the game?", Text("StageBasicPopup", "sp_txt_Text"));
			Tap("Button_No");
			Assert.False(Application.QuitRequested);
			Back();
			Tap("Button_Yes");
			Assert.True(Application.QuitRequested);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void BackKeyDuringTheStartMakesNoScreenOfTheLobby()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = GameServer.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		try
		{
			Host.BuildScene();
			Assert.True(EngineLoop.RunUntil(() => Top == "StageTermsOfUse", 30f));
			Host.Command("back");
			EngineLoop.Run(0.5f);

			Assert.Equal("StageTermsOfUse", Top);
			Assert.Null(GameObject.Find("StageResult"));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}
	#endregion

	#region Options
	[Fact]
	public void LanguageChangeLogsInAgainAndShowsTheNewLanguage()
	{
		GameServer server = QuietLobby();
		UnityEngine.Events.UnityAction<Scene, LoadSceneMode> build = (scene, mode) => Host.BuildScene();
		SceneManager.sceneLoaded += build;
		try
		{
			int logins = (int)server.Record["seqnum"];
			Tap("Button_Option");
			Tap("sp_obj_LanguageBtn");
			ListItemSelectLanguage korean = Array.Find(MonoSingleton<StageMgr>.instance.GetStageObj("StagePopupSelectLanguage").GetComponentsInChildren<ListItemSelectLanguage>(),
				row => row.GetLanguage() == LocalizationMgr.ELanguage.Korean);
			korean.GetComponentInChildren<Button>().onClick.Invoke();
			Tap("Button_Yes");

			StartTests.Answer("StageAgePopup", "Button_OK");
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurStageName == "StageLobby" && StageLobby.instance != null, 60f));
			Settle();
			Assert.Equal(logins + 1, (int)server.Record["seqnum"]);
			Host.Command("back");
			Assert.Equal("게임을 종료할까요?", Text("StageBasicPopup", "sp_txt_Text"));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			SceneManager.sceneLoaded -= build;
			LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.English);
			server.Stop();
		}
	}
	#endregion

	#region Mail
	[Fact]
	public void MailReceivedGivesItsRewardAndLeavesTheList()
	{
		GameServer server = QuietLobby();
		try
		{
			Tap("Button_Mail");
			Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponentInChildren<ListItemMail>() != null, 10f));
			Assert.Equal("Diamond X 10", Text("StageMail", "sp_txt_RewardName"));
			Tap("sp_btn_Collect");

			Assert.Equal(110, (int)server.Record["cs"]);
			Assert.Equal(0, server.Record["maillist"].Count);
			Assert.True(MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponent<StageMail>().sp_obj_Empty.activeSelf);
			Tap("Button_Close");
			Assert.Equal("110", StartTests.LobbyText("sp_txt_cash"));
		}
		finally
		{
			server.Stop();
		}
	}
	#endregion
}
