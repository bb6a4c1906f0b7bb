using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The platform helpers through the first commit's classes, logged in to the game server's
/// stand-in: the store purchase of iap_Helper and the free ad popup's reward slots.
/// </summary>
public class PlatformTests : IDisposable
{
	GameServer m_Server;

	public PlatformTests()
	{
		EngineLoop.Reset();
		StageBeginnerPackagePopup.m_SuccessPucharse_Handler = null; // left by an earlier test's declined purchase
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		m_Server = GameServer.Start(port);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);

		LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
		loader.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
		Assert.True(EngineLoop.RunUntil(() => loader.Load_GoogleDocs == LoadDataMgr.enumLoadData.LoadData_Complete, 10f));

		NativeHelperContainer.Init();
		RewardViewAd.Prepare();
		MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(true);
		bool? login = null;
		MonoSingleton<PlayerDataMgr>.instance.CheckLogin(string.Empty, (p, success) => login = success);
		Assert.True(EngineLoop.RunUntil(() => login == true, 10f));
	}

	public void Dispose()
	{
		m_Server.Stop();
	}

	static string MessageShown()
	{
		GameObject popup = MonoSingleton<StageMgr>.instance.GetStageObj("StageBasicPopup");
		return (popup != null && popup.activeSelf) ? popup.GetComponent<StageBasicPopup>().sp_txt_Text.text : null;
	}

	[Fact]
	public void StorePurchaseFailsUnpaidAndGoesToTheServerOnlyWhenPaid()
	{
		IAP_Helper iap = NativeHelperContainer.iapHelper;
		iap.StartIAPHelper();
		Assert.True(EngineLoop.RunUntil(() => iap.initialized, 5f));
		InAppPurchaseInfo product = MonoSingleton<InAppPurchaseTableMgr>.instance.GetAllInAppPurchaseList()[0];
		long cash = MonoSingleton<PlayerData>.instance.Cash;
		// The store lists the product at its price (Assets/Tables/412188311.json: 0.99 US dollars).
		Assert.Equal("$0.99", product.priceString);

		iap.PurchaseProduct(product.Id.ToString());
		Assert.True(EngineLoop.RunUntil(() => MessageShown() != null, 5f));
		Assert.Equal(LocalizationMgr.GetMessage(-303), MessageShown());
		Assert.Equal(cash, MonoSingleton<PlayerData>.instance.Cash);
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);

		// Paid, the store's receipt passes the client's check and the server grants the product,
		// with its first-purchase bonus the first time.
		long expected = cash + product.ProductItems[0].Number + (product.FirstPurchaseBonus == 1 ? product.FirstPurchaseBonusValue : 0);
		UnityPurchasing.Paid = true;
		iap.PurchaseProduct(product.Id.ToString());
		Assert.True(EngineLoop.RunUntil(() => MonoSingleton<PlayerData>.instance.Cash != cash, 5f));
		Assert.Equal(expected, MonoSingleton<PlayerData>.instance.Cash);
		Assert.Equal(expected, (long)m_Server.Record["cs"]);
		Assert.Null(MessageShown());
	}

	[Fact]
	public void LobbyAdSlotCountsItsRewardsAndCoolsDownUntilTheDailyMaximum()
	{
		ConfigTableMgr config = MonoSingleton<ConfigTableMgr>.instance;
		AdManager.adCooltimeInSec_1 = config.GetConfigData("Adreward_Time_Global");
		int maxCount = config.GetConfigData("Adreward_DailyMaxCount_Global");
		MonoSingleton<StageMgr>.instance.OpenPopup("StageFreeADPopup", null, s => { });
		StageFreeAD_Popup popup = MonoSingleton<StageMgr>.instance.GetStageObj("StageFreeADPopup").GetComponent<StageFreeAD_Popup>();

		for (int count = 1; count <= maxCount; count++)
		{
			Assert.True(popup.sp_btn_01.interactable);
			popup.sp_btn_01.onClick.Invoke();
			Assert.True(EngineLoop.RunUntil(() => AdManager.receivedCountPerDay_1 == count, 5f));

			// The slot locks for its cool-down, and a tap meanwhile asks for no ad.
			Assert.False(popup.sp_btn_01.interactable);
			popup.sp_btn_01.onClick.Invoke();
			EngineLoop.Run(2f);
			Assert.Equal(count, AdManager.receivedCountPerDay_1);
			Assert.Equal(count < maxCount, popup.sp_obj_CoolTime_01.activeSelf);

			EngineLoop.Run(AdManager.adCooltimeInSec_1 + 1f);
		}

		// At the day's maximum the slot stays shut once the cool-down is over.
		Assert.False(popup.sp_btn_01.interactable);
		Assert.False(popup.sp_obj_CoolTime_01.activeSelf);
		Assert.True(popup.sp_btn_02.interactable);
	}

	[Fact]
	public void ActionsMoveTheirQuestOnAtTheServerKeepingTheBestScoreUpToTheTarget()
	{
		PlayerData data = MonoSingleton<PlayerData>.instance;
		UserBehaviorMgr behaviors = MonoSingleton<UserBehaviorMgr>.instance;

		behaviors.OnInGameUserBehavior(new List<UserBehavior> { new UserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, 0, 600) });
		Assert.True(EngineLoop.RunUntil(() => data.GetQuestData(1002) != null && data.GetQuestData(1002).Value == 600, 5f));

		// A lower score neither adds up nor lowers the quest; a higher one stops at the target.
		behaviors.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, 400);
		EngineLoop.Run(1f);
		Assert.Equal(600, data.GetQuestData(1002).Value);
		behaviors.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, 5000);
		Assert.True(EngineLoop.RunUntil(() => data.GetQuestData(1002).Value == 1000, 5f));
	}
}
