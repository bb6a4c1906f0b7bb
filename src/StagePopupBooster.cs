using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Buying a booster in the run's lobby (StageAdventureRunLobbyWithoutRanking, "Type" the
/// booster's ItemInfo): the booster, its price in coins and the count owned. Buy pays through
/// BuyConsumableItem (the random booster's effect is drawn with it), closes, answers "Yes" and
/// hands the booster to the lobby's m_BoosterItem_Handler, which shows the new count and picks the
/// booster for the run. Close answers "No".
/// </summary>
public class StagePopupBooster : Stage
{
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_YouHave { get; set; }
	public Text sp_txt_Count { get; set; }
	public Text sp_txt_Price { get; set; }
	public Text sp_txt_BuyBtnTitle { get; set; }

	private ItemInfo m_Booster;

	#region Init
	public override void init()
	{
		sp_txt_YouHave.text = LocalizationMgr.GetMessage(11302);
		sp_txt_BuyBtnTitle.text = LocalizationMgr.GetMessage(10217);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		m_Booster = (ItemInfo)hash["Type"];
		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_Booster.Icon);
		sp_txt_Name.text = m_Booster.Name;
		// The random booster counts as the lobby counts it: one while an effect waits for the run.
		PlayerData.UserItem owned = MonoSingleton<PlayerData>.instance.GetUserConsumableList().Find(item => item.ItemId == m_Booster.ItemId);
		sp_txt_Count.text = (IsRandom ? (MonoSingleton<PlayerData>.instance.m_RandomBooster != 0 ? 1 : 0) : (owned == null ? 0 : owned.Number)).ToString();
		sp_txt_Price.text = string.Format("{0:#,##0}", m_Booster.CoinPricesApplyEventFactor);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	private bool IsRandom
	{
		get { return m_Booster.ItemId == (int)StageAdventureRunLobbyWithoutRanking.ItemType.RandomItem; }
	}
	#endregion

	#region Event
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				if (PopupCallback != null)
					PopupCallback("No");
				break;

			case "Button_Buy":
				if (MonoSingleton<PlayerData>.instance.Coin < m_Booster.CoinPricesApplyEventFactor)
				{
					// Short of coins: Yes opens the coin shop, as the lobby's other purchases do.
					StageEnhanceTreasure.OfferShop(ItemTableMgr.ItemInfo_ItemType.Coin, () => { });
					break;
				}
				MonoSingleton<PlayerDataMgr>.instance.BuyConsumableItem(m_Booster.ItemId, IsRandom ? 1 : 0, (p, success) =>
				{
					if (success)
					{
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						if (PopupCallback != null)
							PopupCallback("Yes");
						if (StageAdventureRunLobbyWithoutRanking.m_BoosterItem_Handler != null)
							StageAdventureRunLobbyWithoutRanking.m_BoosterItem_Handler((StageAdventureRunLobbyWithoutRanking.ItemType)m_Booster.ItemId);
					}
				}, 1);
				break;
		}
	}
	#endregion
}
