/*
 * Plays treasure and item flows end to end through the lobby's buttons against a GameServer whose
 * JSON Record both seeds the player's data and is checked after each request. The constructor
 * writes five treasures and two materials into the Record and fetches both lists, so the client
 * holds the same data before any test taps. Tests that change the Record later call SyncTreasures
 * or SyncMaterials. Taps go through Host, and popups are awaited by polling StageMgr.CurPopupName
 * under EngineLoop. Dispose stops the server and requires that the engine recorded no exception.
 */
using System;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Treasures and items, from the lobby's treasure and item buttons, against the game server's
/// stand-in: wearing treasures in the slots, buying slots and room, selling, extracting and
/// evolving treasures, and the item inventory's extraction and use.
/// </summary>
public class JourneyItemTests : IDisposable
{
	/// <summary>
	/// The server comes from JourneySocialTests.QuietLobby and is made once per test, since xUnit
	/// builds a new instance of the class for each fact.
	/// </summary>
	GameServer m_Server = JourneySocialTests.QuietLobby();

	/// <summary>
	/// The player owns the golden swords 10 (worn in slot 1) and 12, the crystal crown 11 at +2,
	/// the passive hero hat 13 and the runner scarf 14, 5 magic stones and 20 mystery material;
	/// the client learns them from the server as the evolve screen does.
	/// </summary>
	public JourneyItemTests()
	{
		// As the tests below read the rows, u is the treasure's uid, l its level, e its evolved
		// flag and s the slot it is worn in, with 0 meaning none.
		Record["treasurelist"] = JsonMapper.ToObject("[{\"u\":10,\"i\":10001,\"n\":1,\"l\":0,\"e\":0,\"s\":1},{\"u\":11,\"i\":10002,\"n\":1,\"l\":2,\"e\":0,\"s\":0},"
			+ "{\"u\":12,\"i\":10001,\"n\":1,\"l\":0,\"e\":0,\"s\":0},{\"u\":13,\"i\":10003,\"n\":1,\"l\":0,\"e\":0,\"s\":0},{\"u\":14,\"i\":10004,\"n\":1,\"l\":0,\"e\":0,\"s\":0}]");
		// Material rows pair an item id i with a count n. The tests read 100001 as the magic
		// stones (5) and 12 as the mystery material (20) that extraction adds to.
		Record["materiallist"] = JsonMapper.ToObject("[{\"i\":100001,\"n\":5},{\"i\":12,\"n\":20}]");
		bool synced = false;
		// The material request is made only inside the treasure callback, so the lists are fetched
		// in order and synced turns true only when the second succeeds.
		MonoSingleton<PlayerDataMgr>.instance.GetTreasureList((p, success) =>
			MonoSingleton<PlayerDataMgr>.instance.GetMaterialList((p2, success2) => synced = success2));
		Assert.True(EngineLoop.RunUntil(() => synced, 10f));
	}

	/// <summary>
	/// No job leaves a script error behind.
	/// </summary>
	public void Dispose()
	{
		m_Server.Stop();
		// Any exception the engine logged during the test fails it here, after the server has
		// stopped.
		Assert.Empty(EngineLoop.Exceptions);
	}

	JsonData Record
	{
		get { return m_Server.Record; }
	}

	/// <summary>
	/// Returns the Record's row for that uid, or null once the treasure has been sold, extracted or
	/// spent. u is parsed from its text so the comparison works whatever numeric type the JSON
	/// holds.
	/// </summary>
	JsonData Treasure(long uid)
	{
		foreach (JsonData treasure in Record["treasurelist"])
		{
			if (long.Parse(treasure["u"].ToString()) == uid)
				return treasure;
		}
		return null;
	}

	/// <summary>
	/// A material that is missing from the Record counts as 0.
	/// </summary>
	int Material(int itemId)
	{
		foreach (JsonData material in Record["materiallist"])
		{
			if ((int)material["i"] == itemId)
				return (int)material["n"];
		}
		return 0;
	}

	/// <summary>
	/// Sets the player's cash or coins in the record and in the client, as a reply would.
	/// </summary>
	void Owns(string currency, int value)
	{
		Record[currency] = value;
		// Only "cs" sets Cash; any other key, such as "ci", sets Coin.
		if (currency == "cs")
			MonoSingleton<PlayerData>.instance.Cash = value;
		else
			MonoSingleton<PlayerData>.instance.Coin = value;
	}

	/// <summary>
	/// The client learns the record's treasures again.
	/// </summary>
	static void SyncTreasures()
	{
		bool synced = false;
		MonoSingleton<PlayerDataMgr>.instance.GetTreasureList((p, success) => synced = success);
		Assert.True(EngineLoop.RunUntil(() => synced, 10f));
	}

	static T OpenPopup<T>(string name) where T : Stage
	{
		// Polls up to 10 seconds of engine time until the named popup is on top; the stage found
		// by that name must carry a component of type T.
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == name, 10f), name + " did not open");
		return MonoSingleton<StageMgr>.instance.GetStageObj(name).GetComponent<T>();
	}

	static string Message()
	{
		// Waits for the message box and returns its text, so tests can assert on confirmations and
		// errors.
		return OpenPopup<StageBasicPopup>("StageBasicPopup").sp_txt_Text.text;
	}

	static string Text(Stage stage, string name)
	{
		return stage.GetElement(name).GetComponent<Text>().text;
	}

	static bool Shown(Stage stage, string name)
	{
		// Uses activeInHierarchy, so an element under an inactive parent counts as hidden.
		return stage.GetElement(name).activeInHierarchy;
	}

	static void Tap(GameObject button)
	{
		button.GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// The list cell of the owned treasure on the top popup.
	/// </summary>
	static ListItemTreasure Cell(long uid)
	{
		// Searches only the popup now on top, so the treasure must be listed there; empty cells,
		// which have no treasure info, are skipped.
		Stage top = MonoSingleton<StageMgr>.instance.GetStageObj(MonoSingleton<StageMgr>.instance.CurPopupName).GetComponent<Stage>();
		foreach (ListItemTreasure cell in top.GetComponentsInChildren<ListItemTreasure>())
		{
			if (cell.GetTreasureInfo() != null && cell.GetTreasureInfo().UID == uid)
				return cell;
		}
		return null;
	}

	static void TapCell(long uid)
	{
		// A cell reacts through the Button on its sp_obj_ActiveInven child; if the treasure is not
		// on the top popup, Cell returns null and this throws.
		Tap(Cell(uid).transform.Find("sp_obj_ActiveInven").gameObject);
	}

	static StageSetTreasure OpenTreasures()
	{
		Assert.True(Host.Tap("Button_Treasure"));
		return OpenPopup<StageSetTreasure>("StageSetTreasure");
	}

	/// <summary>
	/// The evolve (Button_Evolve) or enhancement (Button_Upgrade) screen, with the treasure picked.
	/// </summary>
	static T OpenUpgrade<T>(string button, long uid) where T : Stage
	{
		// Opens the treasure screen, then the upgrade screen, then its picker, and taps the
		// treasure there. The upgrade screen is returned so the caller can read it once the pick
		// is made.
		OpenTreasures();
		Assert.True(Host.Tap(button));
		T screen = OpenPopup<T>(typeof(T).Name);
		Assert.True(Host.Tap("Button_EmptyTreasure"));
		OpenPopup<StagePopupSelectTreasure>("StagePopupSelectTreasure");
		TapCell(uid);
		return screen;
	}

	#region Treasure slots
	[Fact]
	public void TreasureScreenShowsTheOwnedTreasuresAndTheWornOne()
	{
		StageSetTreasure screen = OpenTreasures();

		// Treasure 10 has s=1, so slot 1 shows the golden sword while slot 2 stays empty.
		Assert.Equal("Golden Sword", Text(screen, "sp_txt_SlotTeasureName1"));
		Assert.Equal("<size=24>▶</size>Score +10% while running\n\n<size=24>▶</size>Once evolved: score +20%", Text(screen, "sp_txt_SlotTreasureInfo1"));
		Assert.True(Shown(screen, "sp_obj_EmptySlot2"));
		// 5/30 is the five owned treasures against an inventory of 30.
		Assert.Equal("5/30", screen.sp_txt_OwndesCount.text);
		// Highest grade first: the crown at +2, its event mark over it.
		ListItemTreasure first = screen.GetComponentsInChildren<ListItemTreasure>()[0];
		Assert.Equal(11, first.GetTreasureInfo().UID);
		Assert.Equal("+2", first.sp_txt_TreasureCount.text);
		// Treasure 10 is worn, so its cell carries the equip mark, and the passive hat 13 carries
		// the passive mark.
		Assert.True(Cell(10).sp_obj_EquipMark.activeSelf);
		Assert.True(Cell(13).sp_obj_PassiveMark.activeSelf);

		// The sixth cell is the first empty one of the 30: a tap on it shows nothing.
		Assert.True(Host.Tap("sp_obj_ActiveInven", 6));
		Assert.True(screen.GetComponentsInChildren<ListItemTreasure>()[5].sp_obj_EmptyInven.activeSelf);
		// One step gives any popup the tap might open time to appear before checking that the
		// treasure screen is still on top and nothing threw.
		EngineLoop.Step();
		Assert.Equal("StageSetTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void TreasurePutOnFromItsDetailFillsTheChosenSlot()
	{
		StageSetTreasure screen = OpenTreasures();
		TapCell(11);
		StageTreasureDetail detail = OpenPopup<StageTreasureDetail>("StageTreasureDetail");
		Assert.Equal("Crystal Crown", detail.sp_txt_Name.text);
		Assert.Equal("<size=35>▶</size>Coins +15% while running\n\n<size=35>▶</size>Once evolved: coins +25%", detail.sp_txt_EquippedEffectInfo.text);

		// Equip from the detail shows selection arrows over the slots, and tapping the arrow of
		// the empty slot 2 sends the request.
		Assert.True(Host.Tap("sp_btn_Eqip"));
		Assert.True(screen.sp_obj_SelectArrow2.activeSelf);
		Assert.True(Host.Tap("sp_obj_SelectArrow2"));
		// The slot's name changes only once the server answers, hence the poll; the Record then
		// holds s=2 for the crown while the sword stays in slot 1.
		Assert.True(EngineLoop.RunUntil(() => Text(screen, "sp_txt_SlotTeasureName2") == "Crystal Crown", 10f));
		Assert.Equal(2, (int)Treasure(11)["s"]);
		Assert.Equal("Golden Sword", Text(screen, "sp_txt_SlotTeasureName1"));
		Assert.True(Cell(11).sp_obj_EquipMark.activeSelf);
		// The arrow hides once the slot has been chosen.
		Assert.False(screen.sp_obj_SelectArrow2.activeSelf);
	}

	[Fact]
	public void TreasureTakenOffEmptiesItsSlot()
	{
		StageSetTreasure screen = OpenTreasures();
		Assert.True(Host.Tap("Button_TreasurePutOff1"));
		// The slot empties only after the reply, and the Record's sword goes back to s=0.
		Assert.True(EngineLoop.RunUntil(() => Shown(screen, "sp_obj_EmptySlot1"), 10f));
		Assert.Equal(0, (int)Treasure(10)["s"]);
		Assert.False(Shown(screen, "sp_obj_TreasureSlot1"));
		Assert.False(Cell(10).sp_obj_EquipMark.activeSelf);
	}

	[Fact]
	public void SlotBoughtWithCashOpensTheThirdSlot()
	{
		// The count is set in both the Record and PlayerData so that client and server agree only
		// two base slots are open.
		Record["treasureslotnumber"] = 2;
		MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber = 2;
		StageSetTreasure screen = OpenTreasures();
		// Assets/Tables/23.json: the third slot opens at level 6, or below it for 50 cash.
		Assert.Equal("Opens at Lv.6", Text(screen, "sp_txt_LockLevel3"));
		Assert.Equal("50", Text(screen, "sp_txt_LockCashCost3"));

		Assert.True(Host.Tap("sp_btn_SlotOpenBtn"));
		// The confirmation comes first; the purchase is sent only on Button_Yes.
		Assert.Equal("Open a slot for 50 diamonds?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(EngineLoop.RunUntil(() => Shown(screen, "sp_obj_EmptySlot3"), 10f));
		Assert.Equal(3, (int)Record["treasureslotnumber"]);
		// 50 of the player's 100 cash is spent, leaving 50 both in the Record and on the lobby's
		// cash label.
		Assert.Equal(50, (int)Record["cs"]);
		Assert.Equal("50", StartTests.LobbyText("sp_txt_cash"));
		Assert.False(Shown(screen, "sp_obj_LockSlot3"));
	}

	[Fact]
	public void SlotWithoutEnoughCashOffersTheDiamondShop()
	{
		Record["treasureslotnumber"] = 2;
		MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber = 2;
		// 10 cash is below the slot's 50, so the confirmation is followed by a shortage message
		// that leads to the shop's diamond tab, and the count stays at 2.
		Owns("cs", 10);
		OpenTreasures();
		Assert.True(Host.Tap("Button_Cash2"));
		Message();
		Assert.True(Host.Tap("Button_Yes"));
		Assert.Equal("Not enough Diamond. Go to the shop?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(OpenPopup<StageShop>("StageShop").sp_obj_DiamondTap.activeSelf);
		Assert.Equal(2, (int)Record["treasureslotnumber"]);
	}

	[Fact]
	public void RunnerSlotsBoughtTakeTheRunnerTreasure()
	{
		StageSetTreasure screen = OpenTreasures();
		// The lock over the runner slots is a button of its own. Its price of 100 takes all 100 of
		// the player's cash, leaving 0, and the Record's TreasureExclusiveSlot becomes 1.
		Assert.True(Host.Tap("sp_obj_Image_lockBG"));
		// Assets/Tables/1.json: the runner slots cost 100 of item 2.
		Assert.Equal("Open the runner treasure slots for 100 Diamond?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(EngineLoop.RunUntil(() => screen.sp_obj_Treasureslots_Runner.activeSelf, 10f));
		Assert.Equal(1, (int)Record["TreasureExclusiveSlot"]);
		Assert.Equal(0, (int)Record["cs"]);
		Assert.False(screen.sp_obj_Image_lockBG.activeInHierarchy);
		// The runner slots' tip shows the first time only.
		Assert.Equal(LocalizationMgr.GetMessage(15602), OpenPopup<StageTreasureTipPopup>("StageTreasureTipPopup").sp_txt_Text.text);
		Assert.True(Host.Tap("Button_Close"));
		// Switching to the base tab and back does not bring the tip again, so the treasure screen
		// stays on top.
		Assert.True(Host.Tap("sp_obj_btnBaseTreasure"));
		Assert.True(Host.Tap("sp_obj_btnRunnerTreasure"));
		Assert.Equal("StageSetTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);

		TapCell(14);
		OpenPopup<StageTreasureDetail>("StageTreasureDetail");
		Assert.True(Host.Tap("sp_btn_Eqip"));
		// Slot 4 is a runner slot, and the scarf 14 worn there is recorded as s=4.
		Assert.True(Host.Tap("sp_obj_SelectArrow4"));
		Assert.True(EngineLoop.RunUntil(() => Text(screen, "sp_txt_SlotTeasureName4") == "Runner Scarf", 10f));
		Assert.Equal(4, (int)Treasure(14)["s"]);
	}

	[Fact]
	public void TreasuresGoOnlyInTheSlotsMadeForThem()
	{
		StageSetTreasure screen = OpenTreasures();
		// A passive treasure works unworn.
		Assert.True(Host.Tap("Image_Empty2"));
		TapCell(13);
		// Choosing the passive hat 13 for empty slot 2 is refused with message 50081 and puts on
		// nothing.
		Assert.Equal(LocalizationMgr.GetMessage(50081), Message());
		Assert.True(Host.Tap("Button_OK"));

		// A runner treasure does not go in a base slot.
		Assert.True(Host.Tap("sp_obj_SelectBGClose"));
		TapCell(14);
		Assert.True(Host.Tap("sp_btn_Eqip"));
		Assert.True(Host.Tap("sp_obj_SelectArrow2"));
		Assert.Equal(LocalizationMgr.GetMessage(70024), Message());
		Assert.True(Host.Tap("Button_OK"));

		// Nor a base treasure in a runner slot.
		Assert.True(Host.Tap("sp_obj_btnRunnerTreasure"));
		Assert.True(Host.Tap("Button_Close")); // the runner slots' tip
		TapCell(12);
		Assert.True(Host.Tap("sp_btn_Eqip"));
		Assert.True(Host.Tap("sp_obj_SelectArrow4"));
		Assert.Equal(LocalizationMgr.GetMessage(70020), Message());
		Assert.True(Host.Tap("Button_OK"));

		// One second of engine time lets any late reply arrive before checking that none of the
		// three treasures ended up in a slot.
		EngineLoop.Run(1f);
		Assert.Equal(0, (int)Treasure(12)["s"]);
		Assert.Equal(0, (int)Treasure(13)["s"]);
		Assert.Equal(0, (int)Treasure(14)["s"]);
		Assert.False(screen.sp_obj_SelectArrow4.activeSelf);
	}

	[Fact]
	public void InventoryExtendedForCoinsHoldsOneMoreTreasure()
	{
		StageSetTreasure screen = OpenTreasures();
		Assert.True(Host.Tap("sp_btn_InvenExpand"));
		StageTreasureExtendInven extend = OpenPopup<StageTreasureExtendInven>("StageTreasureExtendInven");
		// Assets/Tables/23.json: the first extension costs 3000 coins from level 1.
		Assert.Equal("Room for 30 treasures", extend.sp_txt_Info.text);
		// The price is shown with a thousands separator.
		Assert.Equal("3,000", extend.sp_txt_PriceDigit.text);

		Assert.True(Host.Tap("sp_btn_Extend"));
		// The room grows from 30 to 31 once the server answers, hence the poll on the count label.
		Assert.True(EngineLoop.RunUntil(() => screen.sp_txt_OwndesCount.text == "5/31", 10f));
		Assert.Equal(31, (int)Record["treasureinvennumber"]);
		Assert.Equal(1, (int)Record["ExtendNumberOfTreasureInven"]);
		// 3000 coins are taken from the player's 5000, leaving 2000, and the extension count
		// becomes 1.
		Assert.Equal(2000, (int)Record["ci"]);
		Assert.Equal("StageSetTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);
	}

	[Fact]
	public void InventoryExtensionWithoutEnoughCoinsOffersTheCoinShop()
	{
		// 100 coins is short of the 3000 price, so the shortage message leads to the shop's coin
		// tab and the room stays at 30.
		Owns("ci", 100);
		OpenTreasures();
		Assert.True(Host.Tap("sp_btn_InvenExpand"));
		OpenPopup<StageTreasureExtendInven>("StageTreasureExtendInven");
		Assert.True(Host.Tap("sp_btn_Extend"));
		Assert.Equal("Not enough Coin. Go to the shop?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(OpenPopup<StageShop>("StageShop").sp_obj_GoldTap.activeSelf);
		Assert.Equal(30, (int)Record["treasureinvennumber"]);
	}

	[Fact]
	public void TreasureSoldFromItsDetailLeavesTheRecord()
	{
		StageSetTreasure screen = OpenTreasures();
		TapCell(12);
		OpenPopup<StageTreasureDetail>("StageTreasureDetail");
		Assert.True(Host.Tap("Button_Sell"));
		StageTreasureSell sell = OpenPopup<StageTreasureSell>("StageTreasureSell");
		Assert.Equal("Golden Sword", sell.sp_txt_Name.text);
		Assert.Equal("<size=35>▶</size>Score +10% while running\n\n<size=35>▶</size>Once evolved: score +20%", sell.sp_txt_Description.text);

		Assert.True(Host.Tap("Button_Sell"));
		// The sell popup closes after the server's reply, so the test waits for the treasure
		// screen to be back on top.
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageSetTreasure", 10f));
		Assert.Null(Treasure(12));
		// Four treasures remain, hence 4/30, and the sword's cell is gone from the list.
		Assert.Equal("4/30", screen.sp_txt_OwndesCount.text);
		Assert.Null(Cell(12));
	}
	#endregion

	#region Extracting and evolving treasures
	[Fact]
	public void ChosenTreasuresAreExtractedIntoMysteryMaterial()
	{
		StageSetTreasure screen = OpenTreasures();
		// In multi-extract mode, cell taps select treasures instead of opening their detail.
		Assert.True(Host.Tap("Button_MultiExtract"));
		TapCell(12);
		TapCell(13);
		// Assets/Tables/22.json: a golden sword gives 3 mystery material, the hat 5.
		Assert.Equal("2 selected", screen.sp_txt_MultiSelectedInfo.text);
		// 8 is 3 for the sword plus 5 for the hat.
		Assert.Equal("8", screen.sp_txt_MultiCost.text);
		Assert.Equal("Hero Hat", screen.sp_txt_MultiName.text);

		Assert.True(Host.Tap("sp_btn_Extract"));
		Assert.Equal("Extract the chosen treasures?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		// Message() waits for any message box, so the poll ends on the result. The mystery
		// material goes from 20 + 8 to 28, and three treasures remain.
		Assert.True(EngineLoop.RunUntil(() => Message() == "Extracted: 8 Mystery Material received.", 10f));
		Assert.Null(Treasure(12));
		Assert.Null(Treasure(13));
		Assert.Equal(28, Material(12));
		Assert.Equal("3/30", screen.sp_txt_OwndesCount.text);
		// The selection is cleared once the extraction is done.
		Assert.Equal("0 selected", screen.sp_txt_MultiSelectedInfo.text);
	}

	[Fact]
	public void TreasureExtractedFromItsDetailGivesItsMaterial()
	{
		StageSetTreasure screen = OpenTreasures();
		TapCell(13);
		OpenPopup<StageTreasureDetail>("StageTreasureDetail");
		Assert.True(Host.Tap("Button_Extract"));
		StageTreasureExtract extract = OpenPopup<StageTreasureExtract>("StageTreasureExtract");
		Assert.Equal("Hero Hat", extract.sp_txt_Name.text);
		Assert.Equal("5", extract.sp_txt_ExtractDigit.text);

		Assert.True(Host.Tap("Button_Extract"));
		Assert.Equal("Extracted: 5 Mystery Material received.", Message());
		Assert.Null(Treasure(13));
		// The hat gives 5, so the mystery material goes from 20 to 25.
		Assert.Equal(25, Material(12));
		Assert.True(Host.Tap("Button_OK"));
		Assert.Equal("StageSetTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Equal("4/30", screen.sp_txt_OwndesCount.text);
	}

	[Fact]
	public void TreasureEvolvedWithCoinsSpendsItsIngredients()
	{
		StageEvolveTreasure evolve = OpenUpgrade<StageEvolveTreasure>("Button_Evolve", 11);
		// Assets/Tables/4.json: the crown evolves for 5000 coins, a golden sword and 5 magic stones.
		Assert.Equal("StageEvolveTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Equal("Crystal Crown", evolve.sp_txt_NowName.text);
		Assert.Equal("+2", evolve.sp_txt_Level1.text);
		Assert.Equal("5,000", evolve.sp_txt_CoinBtnDigit.text);
		// The sword 12 and the 5 stones are owned, so neither ingredient slot shows as missing,
		// and no third slot is shown.
		Assert.False(evolve.sp_obj_NotHaveSlot1.activeSelf);
		Assert.False(evolve.sp_obj_NotHaveSlot2.activeSelf);
		Assert.False(evolve.sp_obj_Slot3.activeSelf);

		Assert.True(Host.Tap("sp_btn_CoinBtn"));
		StagePopupEvolveSuccess success = OpenPopup<StagePopupEvolveSuccess>("StagePopupEvolveSuccess");
		Assert.Equal("Crystal Crown+", success.sp_txt_Name.text);
		Assert.EndsWith("<color=#FF85ECFF>Evolved: coins +25%</color>", success.sp_txt_EffectInfo.text);
		Assert.False(evolve.sp_obj_SelectBG.activeSelf);
		// Cell searches the top popup, which is now the success popup, so no crown cell is found
		// there.
		Assert.True(Cell(11) == null);
		Assert.Equal(1, (int)Treasure(11)["e"]);
		// All 5000 coins are spent, the sword 12 leaves the Record and all 5 stones go. PlayerData
		// agrees, keeping 4 treasures and no stones.
		Assert.Equal(0, (int)Record["ci"]);
		Assert.Null(Treasure(12));
		Assert.Equal(0, Material(100001));
		Assert.Equal(4, MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count);
		Assert.Empty(MonoSingleton<PlayerData>.instance.GetUserMaterialList().FindAll(m => m.ItemId == 100001));
		Assert.True(Host.Tap("Button_Close"));
		EngineLoop.Run(1f); // the evolve screen closes once its effect is over
		Assert.True(Host.Tap("Button_Close"));
		// Back on the treasure list, the crown carries the evolve mark.
		Assert.True(Cell(11).sp_obj_EvolveMark.activeSelf);
		Assert.Null(Cell(12));
	}

	[Fact]
	public void EvolvePickerLeavesOutEvolvedTreasuresWhichTheServerRefuses()
	{
		// The crown is marked evolved in the Record and synced, so the client agrees before the
		// picker opens.
		Treasure(11)["e"] = 1;
		SyncTreasures();
		OpenTreasures();
		Assert.True(Host.Tap("Button_Evolve"));
		OpenPopup<StageEvolveTreasure>("StageEvolveTreasure");
		Assert.True(Host.Tap("Button_EmptyTreasure"));
		OpenPopup<StagePopupSelectTreasure>("StagePopupSelectTreasure");
		// The evolved crown is left out of the picker, while the unevolved sword 12 stays.
		Assert.Null(Cell(11));
		Assert.NotNull(Cell(12));

		// answered starts true so the poll waits for the server's refusal to set it false. The
		// Record's 100 cash and 5 stones stay untouched.
		bool answered = true;
		MonoSingleton<PlayerDataMgr>.instance.EvoloveTreasure(11, (int)ItemTableMgr.ItemInfo_ItemType.Cash, 50, (p, success) => answered = success);
		Assert.True(EngineLoop.RunUntil(() => !answered, 10f));
		Assert.Equal(100, (int)Record["cs"]);
		Assert.Equal(5, Material(100001));
	}

	[Fact]
	public void EvolveWithoutEnoughCoinsOffersTheCoinShop()
	{
		// 100 coins is short of the crown's evolve price.
		Owns("ci", 100);
		StageEvolveTreasure evolve = OpenUpgrade<StageEvolveTreasure>("Button_Evolve", 12);
		Assert.True(Host.Tap("sp_btn_CoinBtn"));
		Assert.Equal("Not enough Coin. Go to the shop?", Message());
		Assert.True(Host.Tap("Button_No"));
		// Declining the shop leaves the coin button usable and the sword unevolved with its
		// stones.
		Assert.True(evolve.sp_btn_CoinBtn.interactable);
		Assert.Equal(0, (int)Treasure(12)["e"]);
		Assert.Equal(5, Material(100001));
	}
	#endregion

	#region Treasure book, enhancement and materials
	[Fact]
	public void TreasureBookListsOwnedAndMissingTreasuresWithTheirDetail()
	{
		OpenTreasures();
		Assert.True(Host.Tap("sp_btn_Book"));
		StageSetTreasureBook book = OpenPopup<StageSetTreasureBook>("StageSetTreasureBook");
		// Assets/Tables/4.json: the sword, the crown, each evolved, the hat and the scarf; none owned evolved.
		ListItemTreasure[] entries = book.GetComponentsInChildren<ListItemTreasure>();
		// Only the entries at index 1 and 3 show as not owned; entry 3 is the evolved crown, as
		// its detail below shows.
		Assert.Equal(new[] { false, true, false, true, false, false }, Array.ConvertAll(entries, e => e.sp_obj_NotHave.activeSelf));

		Tap(entries[3].transform.Find("sp_obj_ActiveInven").gameObject);
		StagePopupTreasureBookDetail detail = OpenPopup<StagePopupTreasureBookDetail>("StagePopupTreasureBookDetail");
		Assert.Equal("Crystal Crown+", detail.sp_txt_Name.text);
		Assert.Equal("Not owned yet", detail.sp_txt_Owned.text);
		// The evolved entry's description has a third line with the evolved effect.
		Assert.Equal("<size=35>▶</size>Coins +15% while running\n\n<size=35>▶</size>Once evolved: coins +25%\n\n<size=35>▶</size>Evolved: coins +25%",
			detail.sp_txt_EquippedEffectInfo.text);
		Assert.True(Host.Tap("Button_Close"));
		Assert.Equal("StageSetTreasureBook", MonoSingleton<StageMgr>.instance.CurPopupName);
	}


	[Fact]
	public void TreasureEnhancedWithCoinsGoesUpALevel()
	{
		StageEnhanceTreasure enhance = OpenUpgrade<StageEnhanceTreasure>("Button_Upgrade", 11);
		// Assets/Tables/4.json: the crown's third level costs 3000 coins or 30 diamonds.
		Assert.Equal("+2", enhance.sp_txt_Level.text);
		Assert.Equal("Lv.3", enhance.sp_txt_NextLevel.text);
		Assert.Equal("3,000", enhance.sp_txt_CoinBtnDigit.text);
		Assert.Equal("30", enhance.sp_txt_CashBtnDigit.text);

		Assert.True(Host.Tap("sp_btn_CoinBtn"));
		StageEnhanceTreasureResult result = OpenPopup<StageEnhanceTreasureResult>("StageEnhanceTreasureResult");
		Assert.True(result.sp_obj_Success.activeSelf);
		// The result shows the old level 2 and the new level 3 in color tags.
		Assert.Equal("<color=#00f0ff>Lv.2</color>", result.sp_txt_Default.text);
		Assert.Equal("<color=#00f0ff>Lv.3</color>", result.sp_txt_Enhance.text);
		Assert.Equal("<color=#003248>Coins +15% while running</color>\n<color=#003248>Once evolved: coins +25%</color>", result.sp_txt_EnhanceInfo.text);
		Assert.Equal(3, (int)Treasure(11)["l"]);
		// 3000 of the 5000 coins are spent, leaving 2000, and the Record's level becomes 3.
		Assert.Equal(2000, (int)Record["ci"]);
		Assert.True(Host.Tap("Button_Close"));
		// Once the result closes, the price shown is 4,000 for the next step.
		Assert.Equal("4,000", enhance.sp_txt_CoinBtnDigit.text);
		Assert.True(Host.Tap("Button_Close"));
		Assert.Equal("+3", Cell(11).sp_txt_TreasureCount.text);
	}

	[Fact]
	public void EnhanceWithoutEnoughCashOffersTheDiamondShop()
	{
		// 10 cash is below the 30 that the enhance costs in cash.
		Owns("cs", 10);
		StageEnhanceTreasure enhance = OpenUpgrade<StageEnhanceTreasure>("Button_Upgrade", 11);
		Assert.True(Host.Tap("sp_btn_CashBtn"));
		Assert.Equal("Not enough Diamond. Go to the shop?", Message());
		Assert.True(Host.Tap("Button_No"));
		Assert.True(enhance.sp_btn_CashBtn.interactable);
		Assert.Equal(2, (int)Treasure(11)["l"]);
	}

	[Fact]
	public void TreasureAtTheTopLevelIsEnhancedNoMore()
	{
		// Assets/Tables/1.json: MaxTreasureEnhanceStep 5.
		Treasure(11)["l"] = 5;
		SyncTreasures();
		// answered starts true so the poll below waits for a refusal.
		bool answered = true;
		StageEnhanceTreasure enhance = OpenUpgrade<StageEnhanceTreasure>("Button_Upgrade", 11);
		Assert.Equal("Max", enhance.sp_txt_NextLevel.text);
		Assert.False(enhance.sp_btn_CoinBtn.interactable);

		// EnhanceTreasure is called directly, past the disabled button. The server refuses it,
		// keeping level 5 and the 5000 coins.
		MonoSingleton<PlayerDataMgr>.instance.EnhanceTreasure(11, 0, (p, success) => answered = success);
		Assert.True(EngineLoop.RunUntil(() => !answered, 10f));
		Assert.Equal(5, (int)Treasure(11)["l"]);
		Assert.Equal(5000, (int)Record["ci"]);
	}

	[Fact]
	public void MaterialBoughtFromTheEvolveScreenFillsItsSlot()
	{
		// The stones drop to 1 in the Record and are synced, so the sword's evolve lacks stones.
		Record["materiallist"][0]["n"] = 1;
		SyncMaterials();
		StageEvolveTreasure evolve = OpenUpgrade<StageEvolveTreasure>("Button_Evolve", 12);
		Assert.True(evolve.sp_obj_NotHaveSlot1.activeSelf);

		Assert.True(Host.Tap("Button_PlusSlot1"));
		StagePopupBuyMaterials buy = OpenPopup<StagePopupBuyMaterials>("StagePopupBuyMaterials");
		// Assets/Tables/4.json: the sword takes 3 magic stones, at 200 coins each.
		Assert.Equal("1/3", buy.sp_txt_HaveCount.text);
		// x2 is the shortfall of 3 needed minus 1 owned, and 2 at 200 coins each gives 400.
		Assert.Equal("x2", buy.GetComponentInChildren<ListItemTreasureMaterial>().sp_txt_MeterialNnmber.text);
		Assert.Equal("400", buy.sp_txt_PriceDigit.text);

		Assert.True(Host.Tap("sp_btn_Buy"));
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageEvolveTreasure", 10f));
		Assert.Equal(3, Material(100001));
		// 5000 - 400 leaves 4600 coins, and the stones become 1 + 2 = 3.
		Assert.Equal(4600, (int)Record["ci"]);
		Assert.False(evolve.sp_obj_NotHaveSlot1.activeSelf);
		Assert.True(evolve.sp_btn_CoinBtn.interactable);
	}

	[Fact]
	public void EvolveFailureSaysSoAndCloses()
	{
		OpenTreasures();
		Assert.True(Host.Tap("Button_Evolve"));
		OpenPopup<StageEvolveTreasure>("StageEvolveTreasure");
		// As the evolve screen opens it when the treasure comes back unevolved.
		MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupEvolveFail", null, str => { });
		Assert.Equal("The evolution failed.", OpenPopup<StagePopupEvolveFail>("StagePopupEvolveFail").sp_txt_Text.text);
		Assert.True(Host.Tap("Button_Close"));
		Assert.Equal("StageEvolveTreasure", MonoSingleton<StageMgr>.instance.CurPopupName);
	}
	#endregion

	#region Item inventory
	/// <summary>
	/// Reads the materials again from the server, after a test changed its record.
	/// </summary>
	static void SyncMaterials()
	{
		bool synced = false;
		MonoSingleton<PlayerDataMgr>.instance.GetMaterialList((p, success) => synced = success);
		Assert.True(EngineLoop.RunUntil(() => synced, 10f));
	}

	static StageItemInven OpenItems()
	{
		Assert.True(Host.Tap("Button_Item"));
		return OpenPopup<StageItemInven>("StageItemInven");
	}

	static void TapItem(StageItemInven inventory, int itemId)
	{
		// Cells are matched by their icon sprite's name against the item table's Icon for that id;
		// the first match is tapped, and an item without a cell fails the test.
		foreach (ListItemItemInvenCell cell in inventory.GetComponentsInChildren<ListItemItemInvenCell>())
		{
			if (cell.sp_img_ItemIcon.sprite.name == MonoSingleton<ItemTableMgr>.instance.GetItemData(itemId).Icon)
			{
				Tap(cell.transform.Find("Button_Item").gameObject);
				return;
			}
		}
		Assert.Fail("no cell of item " + itemId);
	}

	[Fact]
	public void ItemInventoryShowsTheOwnedItems()
	{
		StageItemInven inventory = OpenItems();
		ListItemItemInvenCell[] cells = inventory.GetComponentsInChildren<ListItemItemInvenCell>();
		// The two owned materials show their counts: 5 stones, then 20 mystery material.
		Assert.Equal(new[] { "5", "20" }, Array.ConvertAll(cells, c => c.sp_txt_ItemNumber.text));

		TapItem(inventory, 100001);
		Assert.Equal("Magic Stone", Text(inventory, "sp_txt_ItemDesc_ItemName"));
		Assert.Equal("5", Text(inventory, "sp_txt_ItemDesc_ItemNumber"));
		Assert.Equal("Used to evolve treasures.", Text(inventory, "sp_txt_ItemDesc_ItemDescription"));
		Assert.True(cells[0].sp_obj_Select.activeSelf);
		// Selecting the stones fills the description panel and enables extraction.
		Assert.True(inventory.GetElement("Button_Extract").GetComponent<Button>().interactable);
	}

	[Fact]
	public void BuddysImprintCancelSpendsOneRemoverAndWithoutOneCancelsNothing()
	{
		StageItemInven inventory = OpenItems();
		// The buddy tab fills its list asynchronously, hence the poll for a ListItemBuddy.
		Assert.True(Host.Tap("BuddyTab_Off"));
		Assert.True(EngineLoop.RunUntil(() => inventory.GetComponentInChildren<ListItemBuddy>() != null, 10f));
		Assert.True(Host.Tap("Button_Buddy"));
		Assert.True(Host.Tap("sp_btn_CarvCancel"));
		// Assets/Tables/4.json: item 1001002 removes an imprint; the new player has none.
		Assert.Equal("Remove the imprint of BMO? It uses Imprint Remover x1. (You have 0, need 1)", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.Equal("Not enough Imprint Remover.", Message());
		// The refused cancel leaves the buddy's ci at 101 in the Record.
		Assert.Equal(101, (int)m_Server.Record["buddyList"][0]["ci"]);
		Assert.True(Host.Tap("Button_OK"));

		// With two, one is spent and the buddy is free.
		Record["materiallist"].Add(JsonMapper.ToObject("{\"i\":1001002,\"n\":2}"));
		SyncMaterials();
		Assert.True(Host.Tap("sp_btn_CarvCancel"));
		Assert.Equal("Remove the imprint of BMO? It uses Imprint Remover x1. (You have 2, need 1)", Message());
		Assert.True(Host.Tap("Button_Yes"));
		// One remover is spent, leaving 1 in both PlayerData and the Record, and the buddy's
		// character id becomes 0 on both sides.
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<PlayerData>.instance.GetUserItem(1001002).Number == 1, 10f));
		Assert.Equal(0, MonoSingleton<PlayerData>.instance.GetUserBuddyList()[0].CharacterId);
		Assert.Equal(0, (int)m_Server.Record["buddyList"][0]["ci"]);
		Assert.Equal(1, Material(1001002));
		// The panel shows it free at once, with no cancel left to tap.
		Assert.False(Host.Tap("sp_btn_CarvCancel"));
	}

	[Fact]
	public void ItemExtractedByTheChosenAmount()
	{
		StageItemInven inventory = OpenItems();
		TapItem(inventory, 100001);
		Assert.True(Host.Tap("Button_Extract"));
		StageItemExtract extract = OpenPopup<StageItemExtract>("StageItemExtract");
		Assert.Equal("Magic Stone", extract.sp_txt_ItemName.text);
		// The amount starts at 1 and Plus raises it to 2; at one mystery material per stone, the
		// yield is also 2.
		Assert.True(Host.Tap("Button_Plus"));
		// Assets/Tables/22.json: a magic stone gives one mystery material.
		Assert.Equal("2", extract.sp_txt_AmountDigit.text);
		Assert.Equal("2", extract.sp_txt_ExtractDigit.text);

		Assert.True(Host.Tap("Button_Extract"));
		Assert.Equal("Extracted: 2 Mystery Material received.", Message());
		// 5 - 2 leaves 3 stones and 20 + 2 makes 22 mystery material, which the cells then show.
		Assert.Equal(3, Material(100001));
		Assert.Equal(22, Material(12));
		Assert.True(Host.Tap("Button_OK"));
		Assert.Equal("StageItemInven", MonoSingleton<StageMgr>.instance.CurPopupName);
		ListItemItemInvenCell[] cells = inventory.GetComponentsInChildren<ListItemItemInvenCell>();
		Assert.Equal(new[] { "3", "22" }, Array.ConvertAll(cells, c => c.sp_txt_ItemNumber.text));
	}

	[Fact]
	public void ExtractAmountStaysBetweenOneAndTheNumberOwned()
	{
		StageItemInven inventory = OpenItems();
		TapItem(inventory, 100001);
		Assert.True(Host.Tap("Button_Extract"));
		StageItemExtract extract = OpenPopup<StageItemExtract>("StageItemExtract");
		// Minus at 1 stays at 1, and Plus after Max stays at the 5 owned.
		Assert.True(Host.Tap("Button_Minus"));
		Assert.Equal("1", extract.sp_txt_AmountDigit.text);
		Assert.True(Host.Tap("Button_Max"));
		Assert.True(Host.Tap("Button_Plus"));
		Assert.Equal("5", extract.sp_txt_AmountDigit.text);
		Assert.Equal("5", extract.sp_txt_ExtractDigit.text);
		// Button_One sets the amount back to 1, so the yield shows 1.
		Assert.True(Host.Tap("Button_One"));
		Assert.Equal("1", extract.sp_txt_ExtractDigit.text);
	}

	[Fact]
	public void ItemsExtractedTogetherLeaveMysteryMaterialOut()
	{
		// A third material, 150002 with 2, is added and synced before the inventory opens.
		Record["materiallist"].Add(JsonMapper.ToObject("{\"i\":150002,\"n\":2}"));
		SyncMaterials();
		StageItemInven inventory = OpenItems();
		Assert.True(Host.Tap("Button_ChangeMultiExtract"));
		// Mystery material is what extraction gives, so it is not offered.
		Assert.Equal(2, inventory.GetComponentsInChildren<ListItemItemInvenCell>().Length);
		TapItem(inventory, 100001);
		TapItem(inventory, 150002);
		// Assets/Tables/22.json: a magic stone and a Jake piece each give one mystery material.
		Assert.Equal("2/10", Text(inventory, "sp_txt_MultiSeclectedItemDigit"));
		Assert.Equal("7", Text(inventory, "sp_txt_MultiMysteryMaterialDigit"));

		Assert.True(Host.Tap("Button_MultiExtract"));
		Assert.Equal("Extract the chosen items?", Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(EngineLoop.RunUntil(() => Message() == "Extracted: 7 Mystery Material received.", 10f));
		Assert.Equal(0, Material(100001));
		Assert.Equal(0, Material(150002));
		// Both materials are used up, and the mystery material goes from 20 + 7 to 27.
		Assert.Equal(27, Material(12));
		Assert.True(Host.Tap("Button_OK"));
		// With both selected materials gone, multi mode has no cells to offer.
		Assert.Empty(inventory.GetComponentsInChildren<ListItemItemInvenCell>());
		Assert.Equal("0/10", Text(inventory, "sp_txt_MultiSeclectedItemDigit"));
	}

	[Fact]
	public void ItemLeftAfterAnExtractIsOfferedToExtractTogether()
	{
		Record["materiallist"].Add(JsonMapper.ToObject("{\"i\":150002,\"n\":2}"));
		SyncMaterials();
		StageItemInven inventory = OpenItems();
		TapItem(inventory, 100001);
		Assert.True(Host.Tap("Button_Extract"));
		OpenPopup<StageItemExtract>("StageItemExtract");
		// Max extracts all 5 stones, which leaves the mystery material and the 150002 pieces.
		Assert.True(Host.Tap("Button_Max"));
		Assert.True(Host.Tap("Button_Extract"));
		Assert.Equal("Extracted: 5 Mystery Material received.", Message());
		Assert.True(Host.Tap("Button_OK"));
		// The Jake piece now takes the cell that held the mystery material.
		Assert.True(Host.Tap("Button_ChangeMultiExtract"));
		// Only the 150002 pieces are offered, the mystery material being left out.
		Assert.Single(inventory.GetComponentsInChildren<ListItemItemInvenCell>());
	}

	[Fact]
	public void MaterialUsedOpensTheTreasureScreen()
	{
		StageItemInven inventory = OpenItems();
		TapItem(inventory, 100001);
		// Using the stones leads to the treasure screen and hides the item inventory.
		Assert.True(Host.Tap("sp_btn_UseBtn"));
		OpenPopup<StageSetTreasure>("StageSetTreasure");
		Assert.False(inventory.gameObject.activeSelf);
	}

	[Fact]
	public void RewardToolTipShowsTheItemAndTheNumberOwned()
	{
		// A reward cell is added under the lobby by its prefab name and then given the stone's
		// table data.
		ListItemManager<ListItemRewardItem> rewards = new ListItemManager<ListItemRewardItem>();
		rewards.Add(MonoSingleton<StageMgr>.instance.GetStageObj("StageLobby"), "ListItemRewardItem");
		rewards.GetList()[0].setInfo(MonoSingleton<ItemTableMgr>.instance.GetItemData(100001));
		// OnPointerDown with null event data is enough to open the tooltip, whose count 5 is the
		// number owned.
		rewards.GetList()[0].OnPointerDown(null);
		StageToolTip tip = OpenPopup<StageToolTip>("StageToolTip");
		Assert.Equal("Magic Stone", tip.sp_txt_ItemName.text);
		Assert.Equal("5", tip.sp_txt_HaveCount.text);
		Assert.Equal("Used to evolve treasures.", tip.sp_txt_ItemInfo.text);
		Assert.True(Host.Tap("Button_Close"));
		Assert.NotEqual("StageToolTip", MonoSingleton<StageMgr>.instance.CurPopupName);

		// The run's lobby of episode 1 shows its two best rewards (Assets/Tables/8.json) in its
		// reward slots: a press on the second shows its tooltip, a press beside the slots closes it.
		Assert.True(Host.Tap("Button_Run"));
		// One step lets the run screen open before its episode button is tapped.
		EngineLoop.Step();
		Assert.True(Host.Tap("sp_obj_btnEp1/sp_obj_Button_Episode"));
		Stage runLobby = OpenPopup<Stage>("StageAdventureRunLobbyWithoutRanking");
		Assert.Equal(2, runLobby.GetElement("sp_obj_ItemList").GetComponentsInChildren<ListItemRewardItem>().Length);
		Assert.True(Host.Press("ListItemRewardItem", 2));
		Assert.Equal("Crystal Crown", OpenPopup<StageToolTip>("StageToolTip").sp_txt_ItemName.text);
		// A press on the run lobby itself closes the tooltip and leaves the run lobby on top.
		Assert.True(Host.Press("StageAdventureRunLobbyWithoutRanking"));
		Assert.Equal("StageAdventureRunLobbyWithoutRanking", MonoSingleton<StageMgr>.instance.CurPopupName);
	}
	#endregion
}
