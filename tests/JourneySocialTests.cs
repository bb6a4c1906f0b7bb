/*
 * Drives the game's lobby through Host taps and EngineLoop frames against a GameServer started for
 * each test, then checks both the screens and the server's Record for what the game sent.
 * QuietLobby logs in and clears the login popups. Run or WithSceneLoads then wraps the body, so
 * the server is stopped even when an assertion fails, and frame exceptions fail the test. Tap,
 * TapRow, Back and Until all end in Settle, so each assertion sees the state after every reply
 * that the step started. Tests that log in again need WithSceneLoads, because only it builds the
 * reloaded scene's objects.
 */
using System;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The lobby's own screens and behaviour, from the lobby through the host: options, language,
/// the back key, mail, attendance, quests, rankings and friends, against the game server's stand-in.
/// </summary>
public class JourneySocialTests
{
	#region Helpers
	/// <summary>
	/// Closes the login's first popups, the record's image notice and event offer
	/// (stubs/GameServer/player.json).
	/// </summary>
	static void CloseNoticeAndOffer()
	{
		// The notice is answered before the offer, in the order the login opens them; the
		// image-notice test waits for StageImgNotice before StageBM.
		StartTests.Answer("StageImgNotice", "Button_Close");
		StartTests.Answer("StageBM", "Button_Close");
	}

	/// <summary>
	/// The lobby with the notice, offer and attendance popups of the login closed.
	/// </summary>
	internal static GameServer QuietLobby(Action<GameServer> seed = null)
	{
		// The seed receives the server before the login reads its Record, so a test can add mails,
		// scores or rewards, as the mail and ranking tests do.
		GameServer server = StartTests.StartToLobby(seed);
		CloseNoticeAndOffer();
		// The newcomer attendance popup is answered before the regular one, the order the
		// attendance test waits for them in.
		StartTests.Answer("StageNewbieAttendance", "Close");
		StartTests.Answer("StageAttendance", "Close");
		// Until returns once the flag reads false, and its Settle then waits out any request still
		// in flight.
		Until(() => !StageLobby.instance.didFinishToCheckOpenPopup);
		return server;
	}

	/// <summary>
	/// Runs until no request is pending: the loading indicator off, and still off after a moment
	/// for a reply that another reply's end hid.
	/// </summary>
	static void Settle()
	{
		// The indicator is looked up once; its activeSelf is the only sign of a pending request
		// that this helper reads.
		GameObject indicator = MonoSingleton<StageMgr>.instance.GetStageObj(GameDefine.StageLoadingIndicatorName);
		// Three passes, not one: each steps a frame so a request started by the last reply can
		// show the indicator before the check, and a single pass could return between two
		// requests.
		for (int i = 0; i < 3; i++)
		{
			EngineLoop.Step();
			// RunUntil returns false after 10 seconds, which fails the test rather than hanging
			// it.
			Assert.True(EngineLoop.RunUntil(() => !indicator.activeSelf, 10f));
			// A wall-clock pause between passes, separate from the engine's frames.
			System.Threading.Thread.Sleep(30);
		}
	}

	/// <summary>
	/// Waits up to 10 seconds for the condition, then settles, so callers also see the replies to
	/// whatever the condition's change set off.
	/// </summary>
	static void Until(Func<bool> done)
	{
		Assert.True(EngineLoop.RunUntil(done, 10f));
		Settle();
	}

	/// <summary>
	/// Host.Tap reports false when no such button is shown, and the message names the button.
	/// </summary>
	static void Tap(string button)
	{
		Assert.True(Host.Tap(button), button + " is not shown");
		Settle();
	}

	/// <summary>
	/// Taps a button of the list row that shows the text, as a player picks one of rows alike.
	/// </summary>
	static void TapRow(string stage, string text, string button)
	{
		// Picks the first active ListItem with a child Text equal to the text exactly.
		// GetComponentsInChildren without includeInactive skips inactive rows, so a hidden row
		// never matches.
		ListItem row = Array.Find(MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponentsInChildren<ListItem>(), item => Array.Exists(item.GetComponentsInChildren<Text>(), t => t.text == text));
		Assert.True(row != null, text + " is not listed");
		// The lookup includes deactivated children, so a hidden button reaches the next assertion
		// and fails with its name instead of a null reference.
		GameObject found = row.transform.FindChildIncludingDeactivated(button).gameObject;
		Assert.True(found.activeInHierarchy, button + " is not shown");
		// The row's own Button is invoked directly, since several rows share the button's name.
		found.GetComponent<Button>().onClick.Invoke();
		Settle();
	}

	static void Back()
	{
		Host.Command("back");
		Settle();
	}

	/// <summary>
	/// Reads an empty string when no popup is open, which the back-key and Olympic tests compare
	/// against.
	/// </summary>
	internal static string Top
	{
		get { return MonoSingleton<StageMgr>.instance.CurPopupName; }
	}

	internal static GameObject Element(string stage, string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement(name);
	}

	internal static string Text(string stage, string name)
	{
		return Element(stage, name).GetComponent<Text>().text;
	}

	/// <summary>
	/// Uses activeInHierarchy, so an element under a hidden parent counts as not shown.
	/// </summary>
	static bool Shown(string stage, string name)
	{
		return Element(stage, name).activeInHierarchy;
	}

	/// <summary>
	/// Runs a test whose game loads ReLoginScene: the host builds the new scene's root objects.
	/// </summary>
	static void WithSceneLoads(GameServer server, Action test)
	{
		// Each scene load builds its root objects through the host. The handler is removed in
		// finally so later tests in the process do not build twice.
		UnityEngine.Events.UnityAction<Scene, LoadSceneMode> build = (scene, mode) => Host.BuildScene();
		SceneManager.sceneLoaded += build;
		try
		{
			test();
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			SceneManager.sceneLoaded -= build;
			// The language is reset even on failure, because the language test switches to Korean
			// and the other tests compare English texts.
			LocalizationMgr.SetselectedLanguage(LocalizationMgr.ELanguage.English);
			server.Stop();
		}
	}

	/// <summary>
	/// Exceptions raised in frames are gathered by EngineLoop, and are checked only after the body
	/// finishes; the server is stopped either way.
	/// </summary>
	static void Run(GameServer server, Action test)
	{
		try
		{
			test();
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	static void LoggedInAgain()
	{
		// A second login waits up to 60 seconds, longer than Until's 10, for both the lobby
		// instance and the lobby stage name.
		Assert.True(EngineLoop.RunUntil(() => StageLobby.instance != null && MonoSingleton<StageMgr>.instance.CurStageName == "StageLobby", 60f));
		Settle();
	}
	#endregion

	#region Back key
	[Fact]
	public void BackKeyClosesTheTopPopupThenAsksToQuit()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Option");
			// The first back closes the option popup and leaves no popup open.
			Back();
			Assert.Equal(string.Empty, Top);

			// With no popup open, back asks to quit instead.
			Back();
			Assert.Equal("StageBasicPopup", Top);
			Assert.Equal("Quit the game?", Text("StageBasicPopup", "sp_txt_Text"));
			Tap("Button_No");
			Assert.False(Application.QuitRequested);
			// No leaves the quit request unset, so a second back opens the question again for Yes.
			Back();
			Tap("Button_Yes");
			Assert.True(Application.QuitRequested);
		});
	}

	[Fact]
	public void BackKeyDuringTheStartMakesNoScreenOfTheLobby()
	{
		// Starts from a reset loop and cleared prefs instead of StartToLobby, so no login has
		// happened and the terms screen opens.
		EngineLoop.Reset();
		PlayerPrefs.DeleteAll();
		// Port 0 lets the system pick a free port; the listener is stopped so GameServer can bind
		// it, and the environment variable points the game there.
		System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		probe.Start();
		int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
		Run(GameServer.Start(port), () =>
		{
			Host.BuildScene();
			Assert.True(EngineLoop.RunUntil(() => Top == "StageTermsOfUse", 30f));
			Host.Command("back");
			// Half a second of frames gives any screen the back key would open time to appear.
			EngineLoop.Run(0.5f);

			Assert.Equal("StageTermsOfUse", Top);
			// GameObject.Find sees only active objects, so this proves no active StageResult was
			// made.
			Assert.Null(GameObject.Find("StageResult"));
		});
	}
	#endregion

	#region Options
	[Fact]
	public void OptionsKeepThePlayersChoicesAndRefusePushesUnderAge()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Option");
			// Without an age given, the stamina push asks a popup and the toggle stays off after
			// OK.
			Tap("Button_NotificationStamina");
			Assert.Equal("StageBasicPopup", Top);
			Tap("Button_OK");
			Assert.False(Shown("StageOption", "sp_obj_NotificationStaminatglOn"));

			// Of age, given in help, the push turns on.
			Tap("Button_Help");
			Tap("Button_Age");
			// The record's age ends at CheckMinAge + 1 after CheckMinAge taps, so the picker
			// starts at one: with n taps it reads n + 1.
			for (int i = 0; i < GameDefine.CheckMinAge; i++)
				Tap("Button_AgeUp");
			Tap("Button_OK");
			Assert.Equal(GameDefine.CheckMinAge + 1, (int)server.Record["age"]);
			Tap("Button_Close");
			Tap("Button_NotificationStamina");
			Tap("Button_SoundBGM");
			// The optimization toggle asks for confirmation, answered Yes.
			Tap("Button_Optimization");
			Tap("Button_Yes");
			Tap("Button_Close");

			// Reopening the options shows that each choice was kept, and the optimization drives
			// the frame rate to 30.
			Tap("Button_Option");
			Assert.True(Shown("StageOption", "sp_obj_NotificationStaminatglOn"));
			Assert.True(Shown("StageOption", "sp_obj_SoundBGMtglOff"));
			Assert.True(SoundMgr.IsBGM_Muted());
			Assert.True(Shown("StageOption", "sp_obj_OptimizationOn"));
			Assert.Equal(30, Application.targetFrameRate);
		});
	}

	[Fact]
	public void HelpsRemindersTurnTheirPagesWithinTheTable()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Option");
			Tap("Button_Help");
			Tap("sp_btn_Notice");
			Assert.Equal("1/2", Text("StageReminder", "sp_txt_tutorial_page"));
			// Prev on the first page stays at 1/2, and two Nexts from page one end at 2/2, so
			// paging stops at both ends of the table.
			Tap("Button_Prev");
			Assert.Equal("1/2", Text("StageReminder", "sp_txt_tutorial_page"));
			Tap("Button_Next");
			Tap("Button_Next");
			Assert.Equal("2/2", Text("StageReminder", "sp_txt_tutorial_page"));
			// The shown text must equal the table string fetched with 2 and 0.
			Assert.Equal(MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ImageTutorialText, 2, 0),
				Text("StageReminder", "sp_txt_tutorialText"));
		});
	}

	[Fact]
	public void NicknameChangeGoesToTheServer()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Option");
			Tap("Button_Change");
			// Host.Type reports false when the input field is not found.
			Assert.True(Host.Type("sp_input_Text", "Marceline"));
			Tap("Button_OK");

			// Both the server's record and the option screen show the new name.
			Assert.Equal("Marceline", (string)server.Record["nickname"]);
			Assert.Equal("Marceline", Text("StageOption", "sp_txt_NickName"));
		});
	}

	[Fact]
	public void CouponGivesItsRewardOnce()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Option");
			// The same code is entered twice. Cash starts at 100 (the mail test reaches 110 from
			// 10 diamonds), so one reward gives 200, not 300, and the second use shows the error.
			for (int use = 0; use < 2; use++)
			{
				Tap("sp_obj_Button_Coupon");
				Assert.True(Host.Type("sp_input_Text", "WELCOME100"));
				Tap("Button_OK");
			}

			Assert.Equal(200, (int)server.Record["cs"]);
			Assert.Equal("StageBasicPopup", Top);
			Assert.Equal("Error_Code : 3", Text("StageBasicPopup", "sp_txt_Text"));
		});
	}

	[Fact]
	public void LanguageChangeLogsInAgainAndShowsTheNewLanguage()
	{
		GameServer server = QuietLobby();
		WithSceneLoads(server, () =>
		{
			// seqnum counts logins, so a language change that logs in again raises it by one.
			int logins = (int)server.Record["seqnum"];
			Tap("Button_Option");
			Tap("sp_obj_LanguageBtn");
			// The Korean row is picked by GetLanguage, not by its text, and its first Button is
			// invoked.
			ListItemSelectLanguage korean = Array.Find(MonoSingleton<StageMgr>.instance.GetStageObj("StagePopupSelectLanguage").GetComponentsInChildren<ListItemSelectLanguage>(),
				row => row.GetLanguage() == LocalizationMgr.ELanguage.Korean);
			korean.GetComponentInChildren<Button>().onClick.Invoke();
			Tap("Button_Yes");

			// The new login asks the age popup, answered OK.
			StartTests.Answer("StageAgePopup", "Button_OK");
			LoggedInAgain();
			Assert.Equal(logins + 1, (int)server.Record["seqnum"]);
			Tap("Button_Option");
			Assert.Equal("옵션", Text("StageOption", "sp_txt_Title"));
		});
	}

	[Fact]
	public void LogoutAsksTheTermsAgainAndLogsInWithoutASecondAttendance()
	{
		GameServer server = QuietLobby();
		WithSceneLoads(server, () =>
		{
			// Counts taken before the logout show that the new login adds neither an attendance
			// day nor its mail.
			int logins = (int)server.Record["seqnum"];
			int mails = server.Record["maillist"].Count;
			Tap("Button_Option");
			Tap("Button_Logout");
			Tap("Button_Yes");

			StartTests.Answer("StageTermsOfUse", "Button_OK");
			// Host.Tap is used rather than Tap here, since LoggedInAgain does its own waiting and
			// settling.
			StartTests.Answer("StageAgePopup", "Button_AgeUp");
			Assert.True(Host.Tap("Button_OK"));
			LoggedInAgain();
			Assert.Equal(logins + 1, (int)server.Record["seqnum"]);
			Assert.Equal(1, (int)server.Record["attendancerewards"][0]["r"]);
			Assert.Equal(mails, server.Record["maillist"].Count);
		});
	}
	#endregion

	#region Attendance and notices
	[Fact]
	public void DaysFirstLoginTakesTheNextAttendanceDay()
	{
		// Day 3 recorded on an old date makes this login a new day: the popups show day 4, with
		// four days marked received.
		GameServer server = StartTests.StartToLobby(s => { JsonData days = s.Record["attendancerewards"][0]; days["r"] = 3; days["r7"] = 3; days["d"] = "2000-01-01"; });
		Run(server, () =>
		{
			CloseNoticeAndOffer();
			Until(() => Top == "StageNewbieAttendance");
			Assert.Equal("4", Text("StageNewbieAttendance", "sp_txt_Daycount"));
			Assert.Equal(4, Array.FindAll(MonoSingleton<StageMgr>.instance.GetStageObj("StageNewbieAttendance").GetComponentsInChildren<ListItemAttendance>(), day => day.sp_obj_Received.activeSelf).Length);
			Tap("Close");
			Until(() => Top == "StageAttendance");
			Assert.Equal("4", Text("StageAttendance", "sp_txt_Daycount"));

			// The login's newcomer day mail is the record's third mail.
			JsonData newbieDay = server.Record["maillist"][2];
			Assert.Equal("Newcomer attendance day 4", (string)newbieDay["tx"]);
			Assert.Equal("2000", (string)newbieDay["c"]);
		});
	}

	[Fact]
	public void ImageNoticeAndEventOfferOpenOnEnteringAndTheNoticeCanStayAwayForTheDay()
	{
		// stubs/GameServer/player.json: image notice 1, then the event offer of quest 5001.
		GameServer server = StartTests.StartToLobby();
		Run(server, () =>
		{
			Until(() => Top == "StageImgNotice");
			// The check stores today's local date as yyyyMMdd under the notice's id, 1, so the
			// notice stays away until the date changes.
			Tap("Button_CheckBg");

			Assert.Equal(DateTime.Now.ToString("yyyyMMdd"), PlayerPrefs.GetString("GetImgView_1"));
			Until(() => Top == "StageBM");
			// StageBM is on top before its root shows, so the test waits for sp_obj_Root too.
			Until(() => MonoSingleton<StageMgr>.instance.GetStageObj("StageBM").GetComponent<StageBM>().sp_obj_Root.activeSelf);
			Assert.Equal("Starter Package", Text("StageBM", "sp_txt_BMName"));
		});
	}
	#endregion

	#region Mail
	[Fact]
	public void MailReceivedGivesItsRewardAndItsRowShowsTheNextMail()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Mail");
			// The rows fill when the list's reply comes, so the test waits for the first one.
			Until(() => MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponentInChildren<ListItemMail>() != null);
			// The first row is the welcome mail.
			ListItemMail welcome = MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponentsInChildren<ListItemMail>()[0];
			Assert.Equal("Diamond X 10", welcome.sp_txt_RewardName.text);
			welcome.sp_btn_Collect.onClick.Invoke();
			Settle();

			Assert.Equal("StagePopupRewardList", Top);
			Assert.Equal("Diamond X 10", Text("StagePopupRewardList", "sp_txt_RewardList"));
			// Cash goes 100 + 10 = 110, and the record's mails go from three to two.
			Assert.Equal(110, (int)server.Record["cs"]);
			Assert.Equal(2, server.Record["maillist"].Count);
			Tap("Button_OK");
			// After OK, the list shows the two remaining mails.
			Assert.Equal(2, MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponentsInChildren<ListItemMail>().Length);
			// The login's attendance mails expire in 30 days, the welcome mail in 2050.
			Assert.Equal(LocalizationMgr.GetMessage(10608, 29, 23), welcome.sp_txt_RemainTime.text);
		});
	}

	[Fact]
	public void DrawBoughtInTheSpecialShopWaitsOnTheDrawTabAndItsUseGivesItsTreasure()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			// Assets/Tables/13.json: the Treasure Draw, gacha 1 of 14.json (treasure 10001), for 10 event coins.
			Tap("sp_obj_SpecialShopIcon");
			// The overload with an index picks one of several items that share the name.
			Assert.True(Host.Tap("sp_obj_EventItem", 3));
			Tap("Button_Yes");
			// The bought draw is not used at once: a message shows and no treasure is recorded
			// yet.
			Assert.Equal(LocalizationMgr.GetMessage(70047), Text("StageBasicPopup", "sp_txt_Text"));
			Assert.Equal(0, server.Record["treasurelist"].Count);
			Tap("Button_OK");
			Tap("Button_Close");

			Tap("Button_Mail");
			Tap("Button_DrawTab");
			TapRow("StageMail", "Treasure Draw X 1", "sp_btn_Use");
			Until(() => Top == "StageGachaAndUnLockResult");
			Assert.Equal("Golden Sword", Text("StageGachaAndUnLockResult", "sp_txt_TreName"));
			// The treasure reaches both the server's record and the player's data, and the draw
			// mail is gone from both.
			Assert.Equal(10001, (int)server.Record["treasurelist"][0]["i"]);
			Assert.Equal(10001, MonoSingleton<PlayerData>.instance.GetUserTreasureList()[0].ItemId);
			Assert.Equal(0, server.Record["gachamaillist"].Count);
			Assert.True(Shown("StageMail", "sp_obj_Empty"));
		});
	}

	[Fact]
	public void DrawMailOfTwoDrawsRefreshesTheMailboxOnceAndANoteOffersNoButton()
	{
		GameServer server = QuietLobby(s =>
		{
			// The seeded draw mail carries two items, "1,2", each of count one; the note carries
			// none.
			s.Record["gachamaillist"].Add(JsonMapper.ToObject("{\"u\": 7, \"t\": 0, \"tx\": \"Two draws\", \"n\": \"GM\", \"i\": \"1,2\", \"c\": \"1,1\", \"l\": \"2050-01-01T00:00:00\"}"));
			s.Record["maillist"].Add(JsonMapper.ToObject("{\"u\": 8, \"t\": 0, \"tx\": \"Just a note\", \"n\": \"GM\", \"i\": \"\", \"c\": \"\", \"l\": \"2050-01-01T00:00:00\"}"));
		});
		Run(server, () =>
		{
			Tap("Button_Mail");
			ListItemMail note = Array.Find(MonoSingleton<StageMgr>.instance.GetStageObj("StageMail").GetComponentsInChildren<ListItemMail>(), row => row.sp_txt_RewardType.text == "Just a note");
			// A mail with no items shows neither a collect nor a use button.
			Assert.False(note.sp_btn_Collect.gameObject.activeSelf || note.sp_btn_Use.gameObject.activeSelf);

			// The draw answers once both treasures' reloads are in: one refresh of the mailbox.
			int refreshes = 0;
			StageMail.RefreshMail refresh = StageMail._RefreshMail;
			// The static delegate is wrapped so it counts each call and still runs the original.
			StageMail._RefreshMail = (index, uid, item) => { refreshes++; refresh(index, uid, item); };
			Tap("Button_DrawTab");
			TapRow("StageMail", "Treasure Draw X 1", "sp_btn_Use");
			Until(() => Top == "StageGachaAndUnLockResult");
			// Two treasures arrive, yet the mailbox refreshes exactly once.
			Assert.Equal(1, refreshes);
			Assert.Equal(2, MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count);
		});
	}

	[Fact]
	public void MailboxWithTheServerGoneShowsTheNetworkError()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			// The server is stopped before the mailbox asks for its list.
			server.Stop();
			Tap("Button_Mail");

			Assert.Equal("StageBasicPopup", Top);
			Assert.Equal(GameDefine.PopupErrorTextWhenTryToConnectServer, Text("StageBasicPopup", "sp_txt_Text"));
		});
	}

	[Fact]
	public void AllMailReceivedEmptiesTheMailboxAndItsMark()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			// The mark shows at the start because the record holds mails.
			Assert.True(StageLobby.instance.sp_obj_MailAlarm.activeSelf);
			Tap("Button_Mail");
			Tap("Button_ReceiveAll");

			Assert.Equal(0, server.Record["maillist"].Count);
			Assert.True(Shown("StageMail", "sp_obj_Empty"));
			Tap("Button_Close");
			// Cash and coins show the rewards of all mails, with a thousands separator on the
			// coins.
			Assert.Equal("110", StartTests.LobbyText("sp_txt_cash"));
			Assert.Equal("5,500", StartTests.LobbyText("sp_txt_coin"));
			Assert.False(StageLobby.instance.sp_obj_MailAlarm.activeSelf);
		});
	}
	#endregion

	#region Quests and rankings
	[Fact]
	public void GuideQuestRewardIsTakenOnce()
	{
		// stubs/GameServer/player.json: the first guide quest, "First run", has its run.
		GameServer server = QuietLobby(s => s.Record["normallist"][0]["v"] = 1);
		Run(server, () =>
		{
			// The lobby opens the guide by itself, its first quest being complete.
			Until(() => Top == "StageGuideQuest");
			Assert.Equal("First run", Text("StageGuideQuest", "sp_txt_QuestName"));
			Tap("sp_obj_RewardBtn");

			Assert.Equal("Coin X 500", Text("StageQuestGetReward", "sp_txt_RewardList"));
			Tap("Button_OK");
			// The guide goes on to the next guide quest.
			Assert.Equal("High score", Text("StageGuideQuest", "sp_txt_QuestName"));
			Assert.Equal(1, (int)server.Record["normallist"][0]["r"]);
			// Coins go 5000 + 500 = 5500; the record's r marks the reward taken.
			Assert.Equal(5500, (long)server.Record["ci"]);
		});
	}

	[Fact]
	public void PreviousRankingRewardIsCollectedOnce()
	{
		// stubs/GameServer/player.json: last week's total ranking gave 30 medals and 10 diamonds.
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("Button_Episode");
			Tap("sp_obj_RankingReward");
			Assert.Equal("30", Text("StagePopupRankingReward", "sp_txt_RewardCount1"));
			Assert.Equal("10", Text("StagePopupRankingReward", "sp_txt_RewardCount2"));
			Tap("Button_CollectReward");

			Assert.Equal("StageEpisodeMapAdv", Top);
			// Medals reach 30, cash 100 + 10 = 110, the reward list empties, and tw turns Y.
			Assert.Equal(30, (int)server.Record["rankingreward"]);
			Assert.Equal(110, (int)server.Record["cs"]);
			Assert.Equal(0, server.Record["rewardlist"].Count);
			Assert.Equal("Y", (string)server.Record["rankreward"]["tw"]);
		});
	}

	[Fact]
	public void QuestListGivesAFinishedQuestsRewardOnceAndNoneForAnUnfinishedOne()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			// Opening the friends screen is the weekly quest "Visit your friends".
			Tap("Button_AddFriend");
			Tap("Button_Close");
			Tap("Button_Quest");
			Tap("Button_WeeklyTab");
			Until(() => MonoSingleton<StageMgr>.instance.GetStageObj("StageQuest").GetComponentsInChildren<ListItemQuest>().Length > 0);
			ListItemQuest[] rows = MonoSingleton<StageMgr>.instance.GetStageObj("StageQuest").GetComponentsInChildren<ListItemQuest>();
			Assert.Equal(new[] { "Ten runs", "0/10", "Visit your friends", "1/1" }, new[] { rows[0].sp_txt_QuestName.text, rows[0].sp_txt_Progress.text, rows[1].sp_txt_QuestName.text, rows[1].sp_txt_Progress.text });
			// The unfinished quest shows no reward button, so the next Tap reaches the finished
			// one.
			Assert.False(rows[0].sp_btn_Reward.gameObject.activeSelf);

			Tap("sp_btn_Reward");
			Assert.Equal("Coin X 1000", Text("StageQuestGetReward", "sp_txt_RewardList"));
			Tap("Button_OK");
			Assert.True(rows[1].sp_obj_Complete.activeSelf);
			// After the reward is taken, no reward button is shown at all.
			Assert.False(Host.Tap("sp_btn_Reward"));
			Tap("Button_Close");
			// Coins go 5000 + 1000 = 6000 in both the lobby and the record.
			Assert.Equal("6,000", StartTests.LobbyText("sp_txt_coin"));
			Assert.Equal(6000, (long)server.Record["ci"]);
		});
	}

	[Fact]
	public void EpisodeRankingPagesBothBoardsAndOpensARunnersDetail()
	{
		GameServer server = QuietLobby(s =>
		{
			// The seed gives episode 1 a best score of 2000, a daily ranking reward of five of
			// item 11, and td set to N.
			s.Record["myepisodebestscore"].Add(JsonMapper.ToObject("{\"e\":1,\"s\":2000,\"d\":0,\"a\":0}"));
			s.Record["rewardlist"].Add(JsonMapper.ToObject("{\"t\":\"td\",\"r\":3,\"reward\":[{\"ItemId\":11,\"Value\":5}]}"));
			s.Record["rankreward"]["td"] = "N";
		});
		Run(server, () =>
		{
			Tap("Button_Run");
			Tap("sp_obj_btnEp1/sp_obj_Button_Episode");
			Tap("sp_obj_ButtonRanking");
			// The names are read afresh from the rows on each call, so each tap's new page is
			// seen.
			Func<string[]> names = () => Array.ConvertAll(MonoSingleton<StageMgr>.instance.GetStageObj("StageAdventureRunLobby").GetComponentsInChildren<ListItemRanking>(), row => row.sp_txt_NickName.text);
			// The daily board: the player's 2,000 fourth among the others' scores of the day. The run
			// lobby's own ranking requests may still be answered as the board opens.
			Until(() => names().Length > 0);
			// Five rows a page, with two on page two: seven runners, shown as 1/2.
			Assert.Equal(new[] { "Ice King", "Flame", "Lumpy", "Guest", "Marceline" }, names());
			Assert.Equal("1/2", Text("StageAdventureRunLobby", "sp_txt_Page"));
			Assert.Equal("#4", Text("StageAdventureRunLobby", "sp_txt_MyRank"));
			Tap("sp_btn_NextPage");
			Assert.Equal(new[] { "Tree Trunks", "Gunter" }, names());
			// My rank brings the board back to the page holding the player, 1/2.
			Tap("Button_MyRank");
			Assert.Equal("1/2", Text("StageAdventureRunLobby", "sp_txt_Page"));
			Tap("Button_WeeklyTab");
			Assert.Equal(new[] { "Ice King", "Flame", "Marceline", "Tree Trunks", "Lumpy" }, names());
			Assert.Equal("#6", Text("StageAdventureRunLobby", "sp_txt_MyRank"));

			Tap("Button_FriendTab");
			Assert.Equal(new[] { "Marceline", "Guest", "Bubblegum" }, names());
			TapRow("StageAdventureRunLobby", "Bubblegum", "Button_Detail");
			Assert.Equal("StageRankingRunnerDetailInfo", Top);
			Assert.Equal("Bubblegum", Text("StageRankingRunnerDetailInfo", "sp_txt_NickName"));
			Assert.Equal("900", Text("StageRankingRunnerDetailInfo", "sp_txt_Score"));
			Assert.True(Shown("StageRankingRunnerDetailInfo", "sp_obj_Treasure02"));
			Tap("Button_Close");

			// The daily board's reward waits, once.
			Tap("Button_DailyTab");
			Tap("Button_TotalTab");
			Tap("sp_btn_Reward");
			Tap("Button_OK");
			// The medal count shows the seeded reward's five, and the reward button goes away once
			// taken.
			Assert.Equal("5", Text("StageAdventureRunLobby", "sp_txt_Medal"));
			Assert.False(Shown("StageAdventureRunLobby", "sp_btn_Reward"));
			Assert.Equal("Y", (string)server.Record["rankreward"]["td"]);
		});
	}

	[Fact]
	public void OlympicPopupListsTheTopTenRewards()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			Tap("sp_obj_OlympicIcon");

			ListItemOlympic[] ranks = MonoSingleton<StageMgr>.instance.GetStageObj("StageOlympicPopup").GetComponentsInChildren<ListItemOlympic>();
			// Ten rows exist as soon as the popup opens, before their texts are filled.
			Assert.Equal(10, ranks.Length);
			// The rows are filled when the list's reply comes.
			Until(() => ranks[0].transform.FindChildIncludingDeactivated("sp_txt_RewardItemNumber").GetComponent<Text>().text == "x100");
			Tap("Button_Close");
			// Closing the popup leaves no popup open.
			Assert.Equal(string.Empty, Top);
		});
	}

	[Fact]
	public void OlympicPopupOpensAgainAfterTheDevicesRegionChanged()
	{
		GameServer server = QuietLobby();
		// The culture is saved before Run and restored after it, so a failing body does not leave
		// ko-KR set.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		try
		{
			Run(server, () =>
			{
				// The first open keeps its time in the date format of the device's region.
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
				Tap("sp_obj_OlympicIcon");
				Tap("Button_Close");
				System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				Tap("sp_obj_OlympicIcon");
				Assert.True(Shown("StageOlympicPopup", "sp_obj_LastWeeklyOn"));
			});
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
	#endregion

	#region Friends
	[Fact]
	public void FriendsScreenSendsAHeartAndItsListsChangeAsAskedAcceptedAndRemoved()
	{
		GameServer server = QuietLobby();
		Run(server, () =>
		{
			// The friends mark shows at the start, because the record holds a waiting request.
			Assert.True(StageLobby.instance.sp_obj_FriendsAlarm.activeSelf);
			Tap("Button_AddFriend");
			Func<string[]> names = () => Array.ConvertAll(MonoSingleton<StageMgr>.instance.GetStageObj("StageFriend").GetComponentsInChildren<ListItemFriend>(), row => row.sp_txt_NickName.text);
			Until(() => names().Length > 0);
			Assert.Equal(new[] { "Marceline", "Bubblegum" }, names());
			TapRow("StageFriend", "Marceline", "sp_btn_SendHeart");
			// One heart gives 10 social points, out of 1000, in both the screen and the record.
			Assert.Equal("10/1000", Text("StageFriend", "sp_txt_SocialPoint"));
			Assert.Equal(10, (int)server.Record["sp"]);

			Tap("Button_WaitingTab");
			// Accepting the only waiting request empties that tab.
			Tap("sp_btn_Accept");
			Assert.Empty(names());
			Tap("Button_RecommendTab");
			Assert.Equal(new[] { "Flame", "Gunter", "Tree Trunks" }, names());
			TapRow("StageFriend", "Tree Trunks", "sp_btn_Apply");
			Assert.Equal(new[] { "Flame", "Gunter" }, names());
			// Applying removes the runner from the recommendations, and the record lists id 16
			// first among the applied friends.
			Assert.Equal(16, (int)server.Record["appliedfriends"][0]);

			Tap("Button_FriendTab");
			// Lumpy, whose request was accepted on the waiting tab, now ends the friend list.
			Assert.Equal(new[] { "Marceline", "Bubblegum", "Lumpy" }, names());
			TapRow("StageFriend", "Lumpy", "sp_btn_Delete");
			Tap("Button_Yes");
			Assert.Equal(new[] { "Marceline", "Bubblegum" }, names());
			Tap("Button_Close");
			// With the waiting request handled, the lobby's friends mark is off.
			Assert.False(StageLobby.instance.sp_obj_FriendsAlarm.activeSelf);
		});
	}
	#endregion
}
