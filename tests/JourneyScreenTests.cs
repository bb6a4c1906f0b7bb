/*
 * Opens screens reached from the lobby by tapping through the host, then checks both the texts
 * shown and the server's player record afterwards. Each test first calls Start, which reaches a
 * quiet lobby through JourneySocialTests.QuietLobby and keeps the running server in m_Server.
 * Dispose stops that server and then fails the test if any frame logged a script error. Every wait
 * steps the engine loop for at most ten seconds, so a screen that never appears fails an assertion
 * instead of hanging the run. Top, Text and Element come from JourneySocialTests through the
 * static using, and Buddy and m_Server can only be read after Start.
 */
using System;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static JourneySocialTests;

/// <summary>
/// The buddy's evolution, a character's skill, the run lobby's boosters, the credits, the purchase
/// information and the account's removal, each opened from its caller, against the game server's
/// stand-in seeded from stubs/GameServer/player.json: the buddy BMO (uid 3) at evolve level 0,
/// 20 event coins, 5,000 coins, 100 cash.
/// </summary>
public class JourneyScreenTests : IDisposable
{
	/// <summary>
	/// Set only by Start. It stays null if a test never starts, and Dispose then skips Stop.
	/// </summary>
	GameServer m_Server;

	/// <summary>
	/// The seed may edit the server's record before the login reads it, for example putting the
	/// buddy at evolve level 1.
	/// </summary>
	void Start(Action<GameServer> seed = null)
	{
		m_Server = JourneySocialTests.QuietLobby(seed);
	}

	/// <summary>
	/// No job leaves a script error behind.
	/// </summary>
	public void Dispose()
	{
		if (m_Server != null)
			m_Server.Stop();
		// This runs after Stop, so the server is already stopped when a script error fails the
		// test here.
		Assert.Empty(EngineLoop.Exceptions);
	}

	/// <summary>
	/// Reads the first entry of buddyList afresh on each use, so asserts see the server's latest
	/// writes rather than a value kept from before.
	/// </summary>
	JsonData Buddy
	{
		get { return m_Server.Record["buddyList"][0]; }
	}

	/// <summary>
	/// Unlike JourneySocialTests.Until, this does not wait for the loading indicator, so asserts
	/// run as soon as the condition holds.
	/// </summary>
	static void Until(Func<bool> done)
	{
		Assert.True(EngineLoop.RunUntil(done, 10f));
	}

	/// <summary>
	/// Taps a button and runs the frames until the popup on top is the one named.
	/// </summary>
	static void TapUntil(string button, string popup)
	{
		Assert.True(Host.Tap(button), button + " is not shown");
		Assert.True(EngineLoop.RunUntil(() => Top == popup, 10f), popup + " is not on top");
	}

	/// <summary>
	/// The buddy list fills over later frames after the tab switch, so its first row must exist
	/// before Button_Buddy is tapped.
	/// </summary>
	static void OpenBuddyEvolve()
	{
		TapUntil("Button_Item", "StageItemInven");
		Assert.True(Host.Tap("BuddyTab_Off"));
		Until(() => UnityEngine.Object.FindObjectOfType<ListItemBuddy>() != null);
		Assert.True(Host.Tap("Button_Buddy"));
		TapUntil("sp_btn_BuddyEvolve", "StageBuddyEvolve");
	}

	#region Buddy evolution
	[Fact]
	public void BuddyEvolutionStartsShowsItsTimeAndFinishesForDiamonds()
	{
		Start();
		OpenBuddyEvolve();
		// Assets/Tables/18.json: step 0 costs 10 buddy coins and an hour, and gains BMO Charm's skill.
		Assert.Equal("Lv.0", Text("StageBuddyEvolve", "sp_txt_Level"));
		Assert.Equal("10", Text("StageBuddyEvolve", "sp_txt_Price"));
		Assert.Equal("Takes 1h 0m", Text("StageBuddyEvolve", "sp_txt_Time"));
		Assert.Equal("Extra Heart 100%\n", Text("StageBuddyEvolve", "sp_txt_Chances"));

		// Starting the evolution spends 10 of the 20 event coins, sets ev to 1 and stores the
		// level's skill in a1 while the buddy is still at level 0.
		Assert.True(Host.Tap("sp_btn_Evolve"));
		Until(() => Element("StageBuddyEvolve", "sp_obj_Evolving").activeSelf);
		Assert.Equal(1, (int)Buddy["ev"]);
		Assert.Equal(1001001, (int)Buddy["a1"]);
		Assert.Equal(10L, Convert.ToInt64(m_Server.Record["evt_it"].ToString()));
		// Frames have run since the start, so the hour already shows as 59 minutes and some
		// seconds.
		Assert.StartsWith("59m ", Text("StageBuddyEvolve", "sp_txt_TimeLeft"));
		Assert.Contains("Lv.1 Locked", Text("StageBuddyEvolve", "sp_txt_SkillInfo"));

		// Finishing at once costs 5 diamonds here: cash goes from 100 to 95, el goes up to 1 and
		// ev returns to 0.
		TapUntil("sp_btn_Direct", "StageEvolveCompleteBuddy");
		Assert.Equal("BMO has evolved!", Text("StageEvolveCompleteBuddy", "sp_txt_Title"));
		Assert.Equal(1, (int)Buddy["el"]);
		Assert.Equal(0, (int)Buddy["ev"]);
		Assert.Equal(95L, Convert.ToInt64(m_Server.Record["cs"].ToString()));
		TapUntil("Button_OK", "StageBuddyEvolve");
		Assert.Equal("Lv.1", Text("StageBuddyEvolve", "sp_txt_Level"));
		Assert.Contains("Lv.1 Extra Heart +15 %", Text("StageBuddyEvolve", "sp_txt_SkillInfo"));

		// The next step's 20 buddy coins are more than the 10 left.
		TapUntil("sp_btn_Evolve", "StageBasicPopup");
		Assert.Equal("Not enough Buddy Coin.", Text("StageBasicPopup", "sp_txt_Text"));
		Assert.Equal(1, (int)Buddy["el"]);
	}

	/// <summary>
	/// Undo takes the level's skill off for one charm, which the client counts off once; Cancel
	/// stops an evolution with its skill.
	/// </summary>
	[Fact]
	public void BuddyUndoneForACharmAndEvolutionCancelled()
	{
		// The buddy starts at level 1 with skill 1001001 kept in a1, and the record holds two
		// charms of item 1001001.
		Start(s =>
		{
			s.Record["buddyList"][0]["el"] = 1;
			s.Record["buddyList"][0]["a1"] = 1001001;
			s.Record["materiallist"] = JsonMapper.ToObject("[{\"u\":50,\"i\":1001001,\"n\":2}]");
		});
		OpenBuddyEvolve();
		// Undo sets el to 0, clears a1 and takes one charm, so n goes from 2 to 1. The client's
		// count must also read 1, which shows the charm was taken off once and not twice.
		Assert.True(Host.Tap("sp_btn_Down"));
		Until(() => Text("StageBuddyEvolve", "sp_txt_Level") == "Lv.0");
		Assert.Equal(0, (int)Buddy["el"]);
		Assert.Equal(0, (int)Buddy["a1"]);
		Assert.Equal(1, (int)m_Server.Record["materiallist"][0]["n"]);
		Assert.Equal(1, MonoSingleton<PlayerData>.instance.GetUserItem(1001001).Number);
		// At level 0 there is no level left to undo, so the button hides.
		Assert.False(Element("StageBuddyEvolve", "sp_btn_Down").activeSelf);

		Assert.True(Host.Tap("sp_btn_Evolve"));
		Until(() => Element("StageBuddyEvolve", "sp_obj_Evolving").activeSelf);
		// Cancel clears ev and the skill in a1, and the Evolve button comes back.
		Assert.True(Host.Tap("sp_btn_Cancel"));
		Until(() => !Element("StageBuddyEvolve", "sp_obj_Evolving").activeSelf);
		Assert.Equal(0, (int)Buddy["ev"]);
		Assert.Equal(0, (int)Buddy["a1"]);
		Assert.True(Element("StageBuddyEvolve", "sp_btn_Evolve").activeSelf);
		// Not evolving, the buddy may be equipped again at once.
		Assert.Equal(0, MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(3).Evolve_time);
	}
	#endregion

	[Fact]
	public void CharacterSkillShowsItsLevelAndTheNextLevelsCost()
	{
		// "10101:2" gives the first character skill 10101 at level 2.
		Start(s => s.Record["characterlist"][0]["sk"] = "10101:2");
		TapUntil("Button_Character", "StageSetCharacter");
		// One extra frame lets the skill rows be built before they are searched.
		EngineLoop.Step();
		ListItemSetCharacterSkill row = Array.Find(UnityEngine.Object.FindObjectsOfType<ListItemSetCharacterSkill>(), item => item.AbilityItemID.ItemAbilityId == 10101);
		// Several rows have an icon of the same name, so the matching row's button is invoked
		// directly instead of tapping by name.
		row.sp_img_skillicon.GetComponent<Button>().onClick.Invoke();
		Assert.Equal("StageCharacterSkill", Top);

		// Assets/Tables: Star Magnet of Finn at grade 0 goes to level 5; level 3 costs 1,500 coins.
		Assert.Equal("Star Magnet", Text("StageCharacterSkill", "sp_txt_SkillName"));
		Assert.Equal("Lv.2", Text("StageCharacterSkill", "sp_txt_Level"));
		Assert.Equal("Max Lv.5", Text("StageCharacterSkill", "sp_txt_MaxLevel"));
		Assert.Equal("1,500", Text("StageCharacterSkill", "sp_txt_Cost"));
		Assert.False(Element("StageCharacterSkill", "sp_btn_LevelUp").activeSelf);
		TapUntil("Button_Close", "StageSetCharacter");
	}

	[Fact]
	public void BoostersBoughtInTheRunLobbyAreCountedAndPicked()
	{
		Start();
		TapUntil("Button_Run", "StageEpisodeMapAdv");
		// One frame lets the episode map lay out before its episode button is tapped.
		EngineLoop.Step();
		TapUntil("sp_obj_btnEp1/sp_obj_Button_Episode", "StageAdventureRunLobbyWithoutRanking");
		TapUntil("CostBg01", "StagePopupBooster");
		Assert.Equal("HP Booster", Text("StagePopupBooster", "sp_txt_Name"));
		Assert.Equal("2", Text("StagePopupBooster", "sp_txt_Count"));
		Assert.Equal("1,000", Text("StagePopupBooster", "sp_txt_Price"));

		// Buying takes 1,000 of the 5,000 coins, raises the count from 2 to 3 on both the server
		// and the screen, and picks the booster.
		TapUntil("Button_Buy", "StageAdventureRunLobbyWithoutRanking");
		Assert.Equal(3, (int)m_Server.Record["consumableItemList"][0]["n"]);
		Assert.Equal(4000L, Convert.ToInt64(m_Server.Record["ci"].ToString()));
		Assert.Equal("3", Text("StageAdventureRunLobbyWithoutRanking", "sp_txt_BoostCount1"));
		Assert.True(Element("StageAdventureRunLobbyWithoutRanking", "sp_obj_CheckMark1").activeSelf);

		// The random booster's effect is drawn from Assets/Tables/1781555716.json for the next run.
		TapUntil("BoosterRandom", "StagePopupBooster");
		// The random booster costs 500 more, taking coins from 4,000 to 3,500. The drawn effect, 1
		// or 2, is held alike by the server and PlayerData.
		TapUntil("Button_Buy", "StageAdventureRunLobbyWithoutRanking");
		Assert.Contains((int)m_Server.Record["randombooster"], new[] { 1, 2 });
		Assert.Equal((int)m_Server.Record["randombooster"], MonoSingleton<PlayerData>.instance.m_RandomBooster);
		Assert.Equal("1", Text("StageAdventureRunLobbyWithoutRanking", "sp_txt_RandomBoostCount"));
		Assert.Equal(3500L, Convert.ToInt64(m_Server.Record["ci"].ToString()));
	}

	#region Options and help
	[Fact]
	public void CreditsAndPurchaseInfoOpenAndClose()
	{
		Start();
		// A paid purchase of the store counts as bought.
		IAP_Helper iap = NativeHelperContainer.iapHelper;
		// The helper must be initialized before a product can be bought.
		iap.StartIAPHelper();
		Until(() => iap.initialized);
		InAppPurchaseInfo product = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList()[0];
		long cash = MonoSingleton<PlayerData>.instance.Cash;
		UnityPurchasing.Paid = true;
		iap.PurchaseProduct(product.Id.ToString());
		// The purchase counts as delivered once the player's cash changes.
		Until(() => MonoSingleton<PlayerData>.instance.Cash != cash);

		TapUntil("Button_Option", "StageOption");
		TapUntil("sp_btn_Credit", "StageCredit");
		Assert.Equal("Thank you for playing!", Text("StageCredit", "sp_txt_Text"));
		TapUntil("Button_Close", "StageOption");

		TapUntil("Button_Help", "StageHelp");
		TapUntil("sp_btn_PurchaseInfo", "StagePurchaseInfo");
		// Coins were never bought, so the paid count reads 0. Both cash figures use thousands
		// separators, for example 1234 is shown as "1,234".
		Assert.Equal("5,000", Text("StagePurchaseInfo", "sp_txt_Coin"));
		Assert.Equal("Bought: 0", Text("StagePurchaseInfo", "sp_txt_CoinPay"));
		Assert.Equal(string.Format("{0:#,##0}", MonoSingleton<PlayerData>.instance.Cash), Text("StagePurchaseInfo", "sp_txt_Cash"));
		Assert.Equal(string.Format("Bought: {0:#,##0}", product.ProductItems[0].Number), Text("StagePurchaseInfo", "sp_txt_CashPay"));
		TapUntil("Button_Close", "StageHelp");
	}

	[Fact]
	public void AccountRemovalAfterThePrivacyDisagreeRemovesTheAccountAndEnds()
	{
		// With eu set to "y", the options screen shows the privacy button.
		Start(s => s.Record["eu"] = "y");
		TapUntil("Button_Option", "StageOption");
		// Disagreeing and then confirming leads to the removal popup each time. The first pass
		// closes it back to the options screen to show the path can be walked again, and the
		// second pass leaves it open.
		for (int pass = 0; pass < 2; pass++)
		{
			TapUntil("sp_obj_Button_EU_GDPR", "StageBasicPopup");
			Assert.True(Host.Tap("Button_No"));
			Assert.True(Host.Tap("Button_Yes"));
			Assert.Equal("StageAccountRemovalPopup", Top);
			if (pass == 0)
				TapUntil("Button_Close", "StageOption");
		}
		// Reaching the popup writes nothing to the server; only Button_Remove sets secession.
		Assert.False(m_Server.Record.ContainsKey("secession"));

		TapUntil("Button_Remove", "StageBasicPopup");
		Assert.Equal("Your account will be deleted. The game will now close.", Text("StageBasicPopup", "sp_txt_Text"));
		Assert.Equal(1, (int)m_Server.Record["secession"]);
		// The quit is asked for only when the player confirms the closing notice.
		Assert.False(Application.QuitRequested);
		Assert.True(Host.Tap("Button_OK"));
		Assert.True(Application.QuitRequested);
	}
	#endregion
}
