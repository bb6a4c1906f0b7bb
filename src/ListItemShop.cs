using System;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One offer of the shop. A draw (gacha) shows its name, description and cost, and is free once
/// its cool time has passed; a draw goes to the server and its result opens with a callback that
/// draws again. Shop goods are bought with the currency their row names, store products through
/// the store helper, and diamond packages with cash; a buddy is bought from its preview.
/// </summary>
public class ListItemShop : ListItem
{
	public delegate void CallBack();

	#region Draw
	public GameObject sp_obj_DrawItem { get; set; }
	public Text sp_txt_DrawItemName { get; set; }
	public Text sp_txt_DrawDesc { get; set; }
	public Text sp_txt_DrawCostDigit { get; set; }
	public Image sp_img_DrawCostImg { get; set; }
	#endregion

	#region Goods
	public GameObject sp_obj_ShopItem { get; set; }
	public Image sp_img_ItemIcon { get; set; }
	public Text sp_txt_ItemName { get; set; }
	public Text sp_txt_CostDigit { get; set; }
	public Image sp_img_CostImg { get; set; }
	#endregion

	private StageShop.TabState m_TabState;
	private ShopInfo m_ShopInfo = null;
	private GachaInfo m_GachaInfo = null;
	private InAppPurchaseInfo m_InAppInfo = null;
	private bool m_bFreeByNow = true;

	/// <summary>
	/// Draws the row for the offer set last.
	/// </summary>
	public override void init()
	{
		if (m_GachaInfo != null)
		{
			sp_obj_DrawItem.SetActive(true);
			sp_obj_ShopItem.SetActive(false);
			sp_txt_DrawItemName.text = m_GachaInfo.Name;
			sp_txt_DrawDesc.text = m_GachaInfo.Description;
			sp_img_DrawCostImg.sprite = PriceIcon(m_GachaInfo.PriceType);
			CoolTime();
		}
		else if (m_ShopInfo != null || m_InAppInfo != null)
		{
			sp_obj_DrawItem.SetActive(false);
			sp_obj_ShopItem.SetActive(true);
			if (m_ShopInfo != null)
			{
				ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ShopInfo.ItemId);
				sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ShopInfo.Icon);
				sp_txt_ItemName.text = string.Format("{0} x{1}", item.Name, m_ShopInfo.Count);
				sp_txt_CostDigit.text = string.Format("{0:#,##0}", m_ShopInfo.Price);
				sp_img_CostImg.sprite = PriceIcon(m_ShopInfo.PriceType);
			}
			else
			{
				sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_InAppInfo.Icon);
				sp_txt_ItemName.text = m_InAppInfo.Name;
				sp_txt_CostDigit.text = string.IsNullOrEmpty(m_InAppInfo.priceString) ? string.Format("{0:#,##0}", m_InAppInfo.PriceKr) : m_InAppInfo.priceString;
				sp_img_CostImg.sprite = PriceIcon(ItemTableMgr.ItemInfo_ItemType.Cash);
			}
		}
	}

	public void Set(StageShop.TabState state, ShopInfo shopInfo, int index, GachaInfo gachaInfo, InAppPurchaseTableMgr.InAppPurchase_Type type, InAppPurchaseInfo inAppInfo, QuestEventInfo questEvent)
	{
		m_TabState = state;
		m_ShopInfo = shopInfo;
		m_GachaInfo = gachaInfo;
		m_InAppInfo = inAppInfo;
		gameObject.SetActive(true);
		init();
	}

	public void Clear()
	{
		m_ShopInfo = null;
		m_GachaInfo = null;
		m_InAppInfo = null;
		m_bFreeByNow = true;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// True unless the row is a draw whose free cool time still runs.
	/// </summary>
	public bool GetFreeByNow()
	{
		return m_bFreeByNow;
	}

	/// <summary>
	/// Counts the free draw's cool time down on the server's clock; once it has passed the draw
	/// costs nothing.
	/// </summary>
	public void CoolTime()
	{
		if (m_GachaInfo == null || m_GachaInfo.FreeCoolTime <= 0)
		{
			m_bFreeByNow = true;
			if (m_GachaInfo != null)
				sp_txt_DrawCostDigit.text = string.Format("{0:#,##0}", m_GachaInfo.Price);
			return;
		}

		DateTime lastFree = MonoSingleton<PlayerData>.instance.GetFreeGachaCoolTime(m_GachaInfo.GachaId);
		TimeSpan remain = (lastFree == DateTime.MinValue) ? TimeSpan.Zero : lastFree.AddSeconds(m_GachaInfo.FreeCoolTime) - MonoSingleton<PlayerData>.instance.m_ServerDateTime;
		m_bFreeByNow = remain <= TimeSpan.Zero;
		sp_txt_DrawCostDigit.text = m_bFreeByNow ? "0" : string.Format("{0:00}:{1:00}:{2:00}", (int)remain.TotalHours, remain.Minutes, remain.Seconds);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "sp_obj_DrawItem":
				Draw();
				break;
			case "sp_obj_ShopItem":
				// A buddy is first shown in the result popup's buddy preview (its skill and price),
				// whose buy button buys it.
				if (m_ShopInfo != null && m_ShopInfo.Type == ShopTableMgr.ShopType.Buddy)
					MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash("Type", MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ShopInfo.ItemId), "Count", 1, "ResultType", "BuddyBuyPopup", "BuddyAbility", 0, "BuyCallback", new CallBack(BuyShopItem)), (str) => { });
				else if (m_ShopInfo != null)
					BuyShopItem();
				else if (m_InAppInfo != null)
					BuyInApp();
				break;
		}
	}

	private void Draw()
	{
		if (m_GachaInfo == null)
			return;
		GachaInfo gacha = m_GachaInfo;
		if (!(gacha.FreeCoolTime > 0 && m_bFreeByNow) && !IsEnoughPrice(gacha.PriceType, gacha.Price))
			return;
		MonoSingleton<PlayerDataMgr>.instance.Gacha(gacha.GachaId, (int)gacha.PriceType, (p, success) =>
		{
			if (!success)
				return;
			ExtractTreasureData result = p as ExtractTreasureData;
			ItemInfo item = (result.treasurelist != null && result.treasurelist.Length > 0)
				? MonoSingleton<ItemTableMgr>.instance.GetItemData(result.treasurelist[result.treasurelist.Length - 1].i)
				: null;
			CoolTime();
			StageShop.m_UserInfoRefresh(false, m_TabState);
			MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash("Type", item, "Count", 1, "ResultType", "Gacha", "BuyCallback", new CallBack(Draw)), (str) => { });
		});
	}

	private void BuyShopItem()
	{
		ShopInfo shop = m_ShopInfo;
		if (!IsEnoughPrice(shop.PriceType, shop.Price))
			return;
		MonoSingleton<PlayerDataMgr>.instance.BuyShopItem(shop.ShopId, (p, success) =>
		{
			if (!success)
				return;
			StageShop.m_UserInfoRefresh(false, m_TabState);
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70036)), (str) => { }, false);
		});
	}

	private void BuyInApp()
	{
		InAppPurchaseInfo inApp = m_InAppInfo;
		if (inApp.Type != InAppPurchaseTableMgr.InAppPurchase_Type.DiaPackage)
		{
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
			NativeHelperContainer.iapHelper.PurchaseProduct(inApp.Id.ToString());
			return;
		}
		MonoSingleton<PlayerDataMgr>.instance.BuyDiaPackage(inApp.Id, (p, success) =>
		{
			if (success)
				StageShop.m_UserInfoRefresh(false, m_TabState);
		});
	}

	/// <summary>
	/// True unless a coin or cash price is more than the player holds; then, as the other screens
	/// do, asks to get more and on Yes opens the shop's tab that sells it.
	/// </summary>
	private bool IsEnoughPrice(ItemTableMgr.ItemInfo_ItemType priceType, long price)
	{
		PlayerData data = MonoSingleton<PlayerData>.instance;
		if ((priceType != ItemTableMgr.ItemInfo_ItemType.Coin && priceType != ItemTableMgr.ItemInfo_ItemType.Cash)
			|| price <= ((priceType == ItemTableMgr.ItemInfo_ItemType.Coin) ? data.Coin : data.Cash))
			return true;
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, MonoSingleton<ItemTableMgr>.instance.GetItemData((int)priceType + 1).Name)), (str) =>
		{
			if (str == "Yes")
				StageShop.m_SetShopUIOn((priceType == ItemTableMgr.ItemInfo_ItemType.Coin) ? StageShop.TabState.Gold : StageShop.TabState.Diamond);
		}, false);
		return false;
	}

	private Sprite PriceIcon(ItemTableMgr.ItemInfo_ItemType priceType)
	{
		return MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemsByType(priceType)[0].Icon);
	}
}
