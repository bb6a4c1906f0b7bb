using System;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The character screen from the lobby's character button, against the game server's stand-in
/// seeded from stubs/GameServer/player.json: Finn (101) owned at grade 0, with the buddy BMO
/// imprinted; Jake (104) for 50 cash below team level 2; Bubblegum (103) for 300 cash; 5,000 coin,
/// 100 cash, 10 BMO coin.
/// </summary>
public class JourneyCharacterTests
{
	static PlayerData Data
	{
		get { return MonoSingleton<PlayerData>.instance; }
	}

	/// <summary>
	/// Starts to the lobby and opens the character screen with its button.
	/// </summary>
	static GameServer OpenCharacterScreen()
	{
		GameServer server = JourneySocialTests.QuietLobby();
		Assert.True(Host.Tap("Button_Character"));
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == "StageSetCharacter", 10f));
		EngineLoop.Step();
		return server;
	}

	static string Text(string stage, string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement(name).GetComponent<Text>().text;
	}

	static bool Active(string stage, string name)
	{
		return MonoSingleton<StageMgr>.instance.GetStageObj(stage).GetComponent<Stage>().GetElement(name).activeInHierarchy;
	}

	static ListItemSetMyCharacter Row(int characterId)
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<ListItemSetMyCharacter>(), row => row.m_MyCharIndex == characterId);
	}

	/// <summary>
	/// Taps a button and runs the frames until the popup on top is the one named.
	/// </summary>
	static void TapUntil(string button, string popup)
	{
		Assert.True(Host.Tap(button), button);
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<StageMgr>.instance.CurPopupName == popup, 10f), popup + " is not on top");
	}

	/// <summary>
	/// The skill's level gauges shown: the view's own and those cloned into its holder.
	/// </summary>
	static int Gauges(ListItemSetCharacterSkill skill)
	{
		int shown = 1;
		foreach (Transform gauge in skill.sp_obj_SkillGageHolder.transform)
			shown += gauge.gameObject.activeSelf ? 1 : 0;
		return shown;
	}

	static void ShowCharacter(int characterId)
	{
		Row(characterId).transform.Find("Button_Character").GetComponent<Button>().onClick.Invoke();
		EngineLoop.Step();
	}

	[Fact]
	public void BuyingACharacterWithCashThenChoosingItAsTheFirstRunner()
	{
		GameServer server = OpenCharacterScreen();
		try
		{
			Assert.Equal("Finn", Text("StageSetCharacter", "sp_txt_charname"));
			Assert.False(Row(101).sp_obj_Lock.activeSelf);
			Assert.True(Row(104).sp_obj_Lock.activeSelf);

			// A swipe to the left shows the next runner, Jake; below his level limit only the cash
			// price is offered, and the limit's notice shows over the screen.
			Assert.True(Host.Drag("sp_img_TouchScreen", -200f, 0f));
			Assert.Equal(104, Active_CharacterController.GetCharacterIndex());
			Assert.Equal("Reach team level 2 to buy it with coins.", GameObject.Find("Text_Description").GetComponent<Text>().text);
			Assert.False(Active("StageSetCharacter", "sp_obj_PriceBtn"));
			Assert.Equal("50", Text("StageSetCharacter", "sp_txt_BuyNowPriceText"));
			TapUntil("sp_obj_BuyNowBtn", "StageBasicPopup");
			Assert.Equal("Buy Jake for Diamond 50?", Text("StageBasicPopup", "sp_txt_Text"));
			TapUntil("Button_Yes", "StageGachaAndUnLockResult");

			Assert.Equal("Jake", Text("StageGachaAndUnLockResult", "sp_txt_CharName"));
			Assert.Equal(50L, Data.Cash);
			Assert.Equal("50", server.Record["cs"].ToString());
			Assert.NotNull(Data.GetUserCharacterInfo(104));
			TapUntil("Button_CharConfirm", "StageSetCharacter");
			Assert.False(Active("StageSetCharacter", "sp_obj_BuyNowBtn"));
			Assert.True(Active("StageSetCharacter", "Button_1st"));

			Assert.True(Host.Tap("Button_1st"));
			Assert.True(EngineLoop.RunUntil(() => Data.GetCurCharacterID() == 104, 10f));
			Assert.Equal("104", server.Record["characterid"].ToString());
			Assert.False(Row(104).sp_obj_Lock.activeSelf);
			Assert.Equal("1st runner", Text("StageSetCharacter", "sp_txt_RunNumber"));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ACharacterDearerThanTheCashShowsTheShortagePopupAndBuysNothing()
	{
		GameServer server = OpenCharacterScreen();
		try
		{
			ShowCharacter(103);
			Assert.Equal("300", Text("StageSetCharacter", "sp_txt_BuyNowPriceText"));
			TapUntil("sp_obj_BuyNowBtn", "StageBasicPopup");

			Assert.Equal("Not enough Diamond. Go to the shop?", Text("StageBasicPopup", "sp_txt_Text"));
			Assert.Equal(100L, Data.Cash);
			Assert.Null(Data.GetUserCharacterInfo(103));
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void EnhancingASkillTakesItsCoinPriceAndRaisesItsLevel()
	{
		GameServer server = OpenCharacterScreen();
		try
		{
			// Finn's Star Magnet (item ability 10101) starts at its default level 1; level 2
			// costs 1,000 coin and level 3 1,500.
			ListItemSetCharacterSkill skill = Array.Find(UnityEngine.Object.FindObjectsOfType<ListItemSetCharacterSkill>(), row => row.AbilityItemID.ItemAbilityId == 10101);
			Assert.Equal("1,000", skill.sp_txt_PriceText.text);
			skill.sp_obj_PieceBuy.GetComponent<Button>().onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => Data.Coin == 4000, 10f));

			Assert.Equal(2, Data.GetUserCharacterSkill(101, 10101).EnhanceLevel);
			Assert.Equal("10101:2", server.Record["characterlist"][0]["sk"].ToString());
			Assert.Equal("1,500", skill.sp_txt_PriceText.text);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void ClassUpTakesBmoCoinAndTheNextIsRefusedForWantOfIt()
	{
		GameServer server = OpenCharacterScreen();
		try
		{
			// Grade 0 caps Finn's Star Magnet (10101) at level 5, grade 1 at 7: the screen shows the
			// new cap as soon as the class-up's result is confirmed.
			ListItemSetCharacterSkill skill = Array.Find(UnityEngine.Object.FindObjectsOfType<ListItemSetCharacterSkill>(), row => row.AbilityItemID.ItemAbilityId == 10101);
			Assert.Equal(5, Gauges(skill));
			TapUntil("sp_obj_UpGrade", "StageCharacterClassUpPopup");
			Assert.Equal("10 / 10", Text("StageCharacterClassUpPopup", "sp_txt_BMOCoin"));
			TapUntil("Button_OK", "StageGachaAndUnLockResult");

			Assert.Equal("Class up!", Text("StageGachaAndUnLockResult", "sp_txt_CharTitle"));
			Assert.Equal(1, Data.GetUserCharacterInfo(101).Grade);
			Assert.Equal(0L, Data.m_bmoCoin);
			Assert.Equal("0", server.Record["b_coin"].ToString());
			TapUntil("Button_CharConfirm", "StageSetCharacter");
			Assert.Equal(7, Gauges(skill));

			// Grade 2 costs 20 BMO coin: a notice, and no request.
			TapUntil("sp_obj_UpGrade", "StageCharacterClassUpPopup");
			TapUntil("Button_OK", "StageBasicPopup");
			Assert.Equal("Not enough BMO Coin.", Text("StageBasicPopup", "sp_txt_Text"));
			Assert.Equal(1, Data.GetUserCharacterInfo(101).Grade);
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}

	[Fact]
	public void EquippingTheBuddyImprintedToTheCharacter()
	{
		GameServer server = OpenCharacterScreen();
		try
		{
			Assert.True(Active("StageSetCharacter", "sp_obj_BuddyEquip"));
			Assert.True(Host.Tap("Btn_Buddy_Equip"));
			EngineLoop.Step();
			Assert.True(Active("StageSetCharacter", "sp_obj_BuddyList"));
			Assert.Equal("BMO", UnityEngine.Object.FindObjectOfType<ListItemSetMyBuddy>().sp_txt_BuddyName.text);

			Assert.True(Host.Tap("Button_Buddy"));
			Assert.True(EngineLoop.RunUntil(() => Data.GetEquipBuddy(101) != null, 10f));
			Assert.True(Host.Tap("Button_BuddyListClose"));
			EngineLoop.Step();
			Assert.True(Active("StageSetCharacter", "sp_obj_BuddyChange"));
			Assert.False(Active("StageSetCharacter", "sp_obj_BuddyEquip"));
			Assert.Empty(EngineLoop.Exceptions);
		}
		finally
		{
			server.Stop();
		}
	}
}
