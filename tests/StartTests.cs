using System;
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
	static void Answer(string popup, string button)
	{
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == popup, 30f), popup + " did not open");
		Assert.True(Host.Tap(button), button + " is not on " + popup);
	}

	static string LobbyText(string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj("StageLobby").GetComponent<StageLobby>().GetElement(name).GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void StartRunsToTheLobbyShowingThePlayersRecord()
	{
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		GameServer server = GameServer.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		try
		{
			Host.BuildScene();

			Answer("StageTermsOfUse", "Button_OK");
			Answer("StageAgePopup", "Button_AgeUp");
			Assert.True(Host.Tap("Button_OK"));

			UIBuilderOutGame outGame = (UIBuilderOutGame)UIBuilderMgr.GetUIBuilder("UIBuilderOutGame");
			Assert.True(EngineLoop.RunUntil(() => outGame.outGameLoadingStep == UIBuilderOutGame.OutGameLoadingStep.Finish
				&& MonoSingleton<StageMgr>.instance.CurStageName == "StageLobby", 60f), "stopped at " + outGame.outGameLoadingStep);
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
}
