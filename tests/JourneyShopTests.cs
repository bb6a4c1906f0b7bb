using System;
using ElsarixFramework;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// What sells, from the lobby's shop buttons, against the game server's stand-in: the shop's tabs
/// of coins, hearts, draws, medals and store products, and the special shop.
/// </summary>
public class JourneyShopTests : IDisposable
{
	GameServer m_Server = JourneySocialTests.QuietLobby();

	public void Dispose()
	{
		m_Server.Stop();
	}

	JsonData Record
	{
		get { return m_Server.Record; }
	}

	static T OpenPopup<T>(string name) where T : Stage
	{
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == name, 10f), name + " did not open");
		return MonoSingleton<StageMgr>.instance.GetStageObj(name).GetComponent<T>();
	}

	/// <summary>
	/// The active rows of a list item type under the popup's holder.
	/// </summary>
	static T[] Rows<T>(Stage popup, string holder) where T : ListItem
	{
		return popup.GetElement(holder).GetComponentsInChildren<T>();
	}

	static void Tap(GameObject button)
	{
		button.GetComponent<Button>().onClick.Invoke();
	}

	/// <summary>
	/// The buddy preview of the shop's buddy row.
	/// </summary>
	static StageGachaAndUnLockResult OpenBuddyPreview()
	{
		Assert.True(Host.Tap("Button_Shop"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		Assert.True(Host.Tap("Btn_BuddyTab"));
		Tap(Rows<ListItemShop>(shop, "sp_obj_BuddyHolder")[0].sp_obj_ShopItem);
		return OpenPopup<StageGachaAndUnLockResult>("StageGachaAndUnLockResult");
	}

	/// <summary>
	/// Waits for the one-button or two-button popup and returns its text.
	/// </summary>
	static string Message()
	{
		return OpenPopup<StageBasicPopup>("StageBasicPopup").sp_txt_Text.text;
	}

	[Fact]
	public void CoinPackBoughtWithCashShowsInTheLobbyAndTheRecord()
	{
		Assert.True(Host.Tap("Button_CoinPlus"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		ListItemShop[] rows = Rows<ListItemShop>(shop, "sp_obj_GoldHolder");
		// Assets/Tables/12.json: the coin packs, 1000 coins for 10 cash and 12000 for 100.
		Assert.Equal(new[] { "Coin x1000", "Coin x12000" }, Array.ConvertAll(rows, r => r.sp_txt_ItemName.text));
		Assert.Equal("10", rows[0].sp_txt_CostDigit.text);

		Tap(rows[0].sp_obj_ShopItem);
		Assert.Equal(LocalizationMgr.GetMessage(70036), Message());
		Assert.Equal(6000, (int)Record["ci"]);
		Assert.Equal(90, (int)Record["cs"]);
		Assert.Equal("6,000", StartTests.LobbyText("sp_txt_coin"));
		Assert.Equal("90", StartTests.LobbyText("sp_txt_cash"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void HeartsBoughtWithCashRaiseTheStaminaTheHeartInfoShows()
	{
		Assert.True(Host.Tap("Button_HeartPlus"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		// The heart tab lists the shop's heart offers, then the store's heart products.
		ListItemShop[] rows = Rows<ListItemShop>(shop, "sp_obj_HeartHolder");
		Assert.Equal(new[] { "Heart x5", "Heart Pack" }, Array.ConvertAll(rows, r => r.sp_txt_ItemName.text));

		Tap(rows[0].sp_obj_ShopItem);
		Assert.Equal(LocalizationMgr.GetMessage(70036), Message());
		Assert.Equal(10, (int)Record["st"]);
		Assert.Equal(95, (int)Record["cs"]);
		Host.Tap("Button_OK");
		Host.Tap("Button_Close");

		Assert.True(Host.Tap("Image_HerarBg"));
		StageHeartInfoPopup info = OpenPopup<StageHeartInfoPopup>("StageHeartInfoPopup");
		// Stamina past the rechargeable maximum of 5 shows as the maximum and what is over it.
		Assert.Equal("5", info.sp_txt_stamina.text);
		Assert.Equal(" + 5", info.sp_txt_staminaPlusCount.text);
	}

	[Fact]
	public void BuddyRowShowsItsPreviewWhoseBuyButtonBuysIt()
	{
		// Assets/Tables/12.json: BMO for 30 cash; 18.json and 6.json: its skill, Extra Heart.
		StageGachaAndUnLockResult preview = OpenBuddyPreview();
		Assert.Equal("Base effect: Extra Heart 15", preview.sp_txt_BuddyTitleInfo.text);
		Assert.Equal("Buy for 30 Diamond", preview.sp_txt_GoldText.text);
		Assert.Equal(100, (int)Record["cs"]);

		Assert.True(Host.Tap("Button_OK"));
		Assert.Equal(LocalizationMgr.GetMessage(70036), Message());
		Assert.Equal(70, (int)Record["cs"]);
		Assert.Equal(2, Record["buddyList"].Count);
		// The bought buddy starts with the skill of its preview.
		Assert.Equal(1001001, (int)Record["buddyList"][1]["a0"]);
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void BuddyPreviewShortOfDiamondsClosesUnderTheNotEnoughMessage()
	{
		Record["cs"] = 25;
		MonoSingleton<PlayerData>.instance.Cash = 25;
		StageGachaAndUnLockResult preview = OpenBuddyPreview();
		Assert.True(Host.Tap("Button_OK"));
		Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), Message());
		Assert.False(preview.gameObject.activeSelf);
		Assert.True(Host.Tap("Button_No"));
		Assert.Equal("StageShop", MonoSingleton<StageMgr>.instance.CurPopupName);
		Assert.Equal(1, Record["buddyList"].Count);
	}

	[Fact]
	public void NewPlayersBeginnerPackageShowsAtItsStorePriceAndIsDeclinedUnpaid()
	{
		// Below team level 3 (Assets/Tables/1.json) a new player's offer runs 7 days from the
		// first entry to the lobby.
		Assert.Equal("6 days left", StartTests.LobbyText("sp_txt_BeginnerPeriod"));
		Assert.True(Host.Tap("sp_obj_BeginnerIcon"));
		StageBeginnerPackagePopup offer = OpenPopup<StageBeginnerPackagePopup>("StageBeginnerPackagePopup");
		Assert.Equal("$0.99", offer.sp_txt_BeginnerPrice.text);

		Assert.True(Host.Tap("ButtonBuy"));
		Assert.Equal(LocalizationMgr.GetMessage(-303), Message());
		Assert.Equal(100, (int)Record["cs"]);
	}

	[Fact]
	public void FreeDrawGivesItsTreasureAndTheNextDrawCostsItsPrice()
	{
		Assert.True(Host.Tap("Button_Shop"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		ListItemShop draw = Rows<ListItemShop>(shop, "sp_obj_DrawHolder")[0];
		Assert.Equal("Treasure Draw", draw.sp_txt_DrawItemName.text);
		Assert.Equal("0", draw.sp_txt_DrawCostDigit.text);

		Tap(draw.sp_obj_DrawItem);
		StageGachaAndUnLockResult result = OpenPopup<StageGachaAndUnLockResult>("StageGachaAndUnLockResult");
		Assert.Equal("Golden Sword", result.sp_txt_TreName.text);
		Assert.Equal(10001, (int)Record["treasurelist"][0]["i"]);
		Assert.Equal(100, (int)Record["cs"]);
		// The free draw comes back after its cool time of a day; meanwhile a draw costs 30 cash.
		Assert.Equal("24:00:00", draw.sp_txt_DrawCostDigit.text);
		Assert.True(Host.Tap("Button_GachaConfirm"));

		Tap(draw.sp_obj_DrawItem);
		Assert.True(EngineLoop.RunUntil(() => Record["treasurelist"].Count == 2, 10f));
		Assert.Equal(70, (int)Record["cs"]);
		Assert.True(EngineLoop.RunUntil(() => StartTests.LobbyText("sp_txt_cash") == "70", 10f));
	}

	[Fact]
	public void DrawWithoutEnoughCashAsksToGoToTheDiamondTab()
	{
		Assert.True(Host.Tap("Button_Shop"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		ListItemShop premium = Rows<ListItemShop>(shop, "sp_obj_DrawHolder")[1];
		Assert.Equal("100", premium.sp_txt_DrawCostDigit.text);
		Tap(premium.sp_obj_DrawItem);
		OpenPopup<StageGachaAndUnLockResult>("StageGachaAndUnLockResult");
		Assert.True(Host.Tap("Button_GachaConfirm"));
		Assert.Equal(0, (int)Record["cs"]);

		Tap(premium.sp_obj_DrawItem);
		Assert.Equal(LocalizationMgr.GetMessage(50025, "Diamond"), Message());
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(shop.sp_obj_DiamondTap.activeSelf);
		Assert.Single(Record["treasurelist"]);
	}

	[Fact]
	public void StoreProductFromTheDiamondTabFailsUnpaid()
	{
		Assert.True(Host.Tap("sp_btn_CashPlusBtn"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		ListItemShop product = Rows<ListItemShop>(shop, "sp_obj_DiamondHolder")[0];
		Assert.Equal("100 Diamonds", product.sp_txt_ItemName.text);

		Tap(product.sp_obj_ShopItem);
		OpenPopup<StageBasicPopup>("StageBasicPopup");
		EngineLoop.Run(1f);
		Assert.Equal(100, (int)Record["cs"]);
		Assert.Equal(100, MonoSingleton<PlayerData>.instance.Cash);
		Assert.Equal("100", StartTests.LobbyText("sp_txt_cash"));
	}

	[Fact]
	public void PackagesTabOffersTheRunningEventQuestsPackage()
	{
		// stubs/GameServer/player.json: the event of quest 5001, whose goal is buying package 3.
		Assert.True(Host.Tap("Button_Shop"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		Assert.True(Host.Tap("Btn_PromotionTab"));
		ListItemShop[] rows = Rows<ListItemShop>(shop, "sp_obj_PromotionHolder");
		Assert.Equal(new[] { "Starter Package" }, Array.ConvertAll(rows, r => r.sp_txt_ItemName.text));
		Assert.Equal("$2.99", rows[0].sp_txt_CostDigit.text);
	}

	[Fact]
	public void MedalShopSellsEachOfferOnceUntilARefreshForCash()
	{
		// The player holds 25 medals from earlier ranking rewards.
		Record["rankingreward"] = 25;
		MonoSingleton<PlayerData>.instance.rankingReward = 25;
		Assert.True(Host.Tap("Button_Shop"));
		StageShop shop = OpenPopup<StageShop>("StageShop");
		Assert.True(Host.Tap("Btn_MedalTab"));
		Assert.True(EngineLoop.RunUntil(() => Rows<ListItemMedalShop>(shop, "sp_obj_medalHolder").Length == 4, 10f));
		ListItemMedalShop[] rows = Rows<ListItemMedalShop>(shop, "sp_obj_medalHolder");
		Assert.Equal("Jake Piece", rows[0].sp_txt_ShopItemName.text);
		Assert.Equal("20", rows[0].sp_txt_ShopItemCostDigit.text);

		Tap(rows[0].sp_obj_DrawItem);
		OpenPopup<StageBasicPopup>("StageBasicPopup");
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(EngineLoop.RunUntil(() => rows[0].sp_obj_SoldOut_Shop.activeSelf, 10f));
		Assert.Equal(5, (int)Record["rankingreward"]);
		JsonData pieces = Record["materiallist"][Record["materiallist"].Count - 1];
		Assert.Equal(150002, (int)pieces["i"]);
		Assert.Equal(5, (int)pieces["n"]);
		Assert.Equal("5", shop.sp_txt_MedalpointDigit.text);

		// Too few medals: a notice, and no request.
		Tap(rows[1].sp_obj_DrawItem);
		Assert.Equal(LocalizationMgr.GetMessage(50044, "Medal"), Message());
		Assert.True(Host.Tap("Button_OK"));

		// A refresh costs NeedCashForRefreshingMedalShop (10) cash and puts every offer back.
		Assert.True(Host.Tap("Button_Refresh"));
		Assert.True(Host.Tap("Button_Yes"));
		Assert.True(EngineLoop.RunUntil(() => !rows[0].sp_obj_SoldOut_Shop.activeSelf, 10f));
		Assert.Equal(90, (int)Record["cs"]);
		Assert.Equal(0, (int)Record["medalshoplist"][0]["a"]);
	}

	[Fact]
	public void SpecialShopSellsForEventCoins()
	{
		// stubs/GameServer/player.json: the special shop's event runs, and the player holds 20
		// event coins.
		Assert.True(EngineLoop.RunUntil(() => Host.Tap("sp_obj_SpecialShopIcon"), 5f));
		StageSpecialShopPopup shop = OpenPopup<StageSpecialShopPopup>("StageSpecialShopPopup");
		Assert.Equal("20", shop.sp_txt_SpecialMoney.text);
		ListItemSpecialShop[] rows = Rows<ListItemSpecialShop>(shop, "sp_obj_EventHolder");
		Assert.Equal("Coin Pouch", rows[0].sp_txt_ItemName.text);

		Tap(rows[0].transform.Find("sp_obj_EventItem").gameObject);
		OpenPopup<StageBasicPopup>("StageBasicPopup");
		Assert.True(Host.Tap("Button_Yes"));
		Assert.Equal(LocalizationMgr.GetMessage(70036), Message());
		Assert.Equal(15, (int)Record["evt_it"]);
		Assert.Equal(7000, (int)Record["ci"]);
		Assert.Equal("15", shop.sp_txt_SpecialMoney.text);
		Assert.Equal("7,000", StartTests.LobbyText("sp_txt_coin"));
		Assert.Empty(EngineLoop.Exceptions);
	}

	[Fact]
	public void FreeAdRewardGoesToTheRecordAndLocksItsSlotForTheCoolTime()
	{
		Assert.True(Host.Tap("sp_btn_AdReward"));
		StageFreeAD_Popup popup = OpenPopup<StageFreeAD_Popup>("StageFreeADPopup");
		// Slot 1 gives Adreward_Value_Global (10) of Adreward_Item_Global (2, cash).
		Assert.Equal("X10", popup.sp_txt_Count_01.text);

		Assert.True(Host.Tap("sp_btn_01"));
		Assert.True(EngineLoop.RunUntil(() => (int)Record["cs"] == 110, 10f));
		Assert.True(EngineLoop.RunUntil(() => StartTests.LobbyText("sp_txt_cash") == "110", 10f));
		// Adreward_Time_Global: ten minutes.
		EngineLoop.Run(1f);
		Assert.False(popup.sp_btn_01.interactable);
		Assert.StartsWith("09:5", popup.sp_txt_CoolTime_01.text);
		Assert.True(popup.sp_btn_02.interactable);
	}
}
