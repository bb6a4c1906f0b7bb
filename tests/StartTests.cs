using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ElsarixFramework;
using UnityEngine;
using Xunit;

/// <summary>
/// The start as host/ runs it, against the game server's stand-in started here on a free port:
/// UIBuilderInit, StageCI, StageBI, UIBuilderOutGame's steps, then the lobby.
/// </summary>
public class StartTests
{
	/// <summary>
	/// Runs the frames until the popup is on top, then taps its button.
	/// </summary>
	public static void Answer(string popup, string button)
	{
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == popup, 120f), popup + " did not open");
		Assert.True(Host.Tap(button), button + " is not on " + popup);
	}

	public static string LobbyText(string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj("StageLobby").GetComponent<StageLobby>().GetElement(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	/// <summary>
	/// Starts the game server's stand-in on a free port and the game, answering the terms and age
	/// popups; seed, if given, changes the player's record before the login. The caller stops the
	/// server.
	/// </summary>
	public static GameServer Start(Action<GameServer> seed = null)
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = GameServer.Start(port);
		// The record's image notice and event banner are addresses under cdn.example, which no one
		// serves; a busy machine's name server can hold their look-up for seconds, and the banner's
		// popup waits for it. A file that is not there loads as the same blank placeholder at once.
		string noImage = new Uri(Path.Combine(AppContext.BaseDirectory, "no-image.png")).AbsoluteUri;
		server.Record["imagenotice"][0]["img"] = noImage;
		server.Record["questEventInfo"][0]["LinkURL"] = noImage;
		server.Record["questEventInfo"][0]["LinkURL_JP"] = noImage;
		if (seed != null)
			seed(server);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		StartGame();
		return server;
	}

	/// <summary>
	/// Starts the game afresh, as on a new device, against the server started before, and answers
	/// the terms and age popups.
	/// </summary>
	public static void StartGame()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		StageLobby.m_CloseLobbyPopup = null; // a static that the last lobby's popup may have left
		Host.BuildScene();

		Answer("StageTermsOfUse", "Button_OK");
		Answer("StageAgePopup", "Button_AgeUp");
		Assert.True(Host.Tap("Button_OK"));
	}

	/// <summary>
	/// Runs the frames until the start has reached the lobby.
	/// </summary>
	public static void WaitForLobby()
	{
		UIBuilderOutGame outGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder("UIBuilderOutGame");
		Assert.True(EngineLoop.RunUntil(() => outGame.outGameLoadingStep == UIBuilderOutGame.OutGameLoadingStep.Finish
			&& MonoSingleton<StageMgr>.instance.CurStageName == "StageLobby", 120f), "stopped at " + outGame.outGameLoadingStep);
	}

	/// <summary>
	/// The start to the lobby of a player past the first tutorial (its quest completed); seed, if
	/// given, changes the player's record first. The caller stops the server.
	/// </summary>
	public static GameServer StartToLobby(Action<GameServer> seed = null)
	{
		GameServer server = Start(s =>
		{
			s.Record["normallist"].Add(LitJson.JsonMapper.ToObject("{\"q\": 9001, \"v\": 1, \"r\": 1}"));
			if (seed != null)
				seed(s);
		});
		WaitForLobby();
		return server;
	}

	[Fact]
	public void StartRunsToTheLobbyShowingThePlayersRecord()
	{
		GameServer server = StartToLobby();
		try
		{
			Assert.Empty(EngineLoop.Exceptions);
			// stubs/GameServer/player.json: ci 5000, cs 100, st 5, playerlevel 1.
			Assert.Equal("5,000", LobbyText("sp_txt_coin"));
			Assert.Equal("100", LobbyText("sp_txt_cash"));
			Assert.Equal("5", LobbyText("sp_txt_stamina"));
			Assert.Equal("Lv.1", LobbyText("sp_txt_playerlevel"));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void StartAfterTheDevicesRegionChangedReachesTheLobby()
	{
		GameServer server = StartToLobby();
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			// The age was given on a device set to Korea, which kept the day in its date format;
			// the device is now set to the US.
			PlayerPrefs.SetString("Player_SetAgeTime", DateTime.UtcNow.Date.ToString(new System.Globalization.CultureInfo("ko-KR")));
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			EngineLoop.Reset();
			Host.BuildScene();
			Answer("StageAgePopup", "Button_OK");
			WaitForLobby();
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
			server.Stop();
		}
	}
}
