/*
 * Shows one special-shop offer as a list row and runs its purchase. Set stores the offer and draws
 * it: icon, name, description, price and currency icon, an icon size chosen by offer type, and a
 * shelf sprite picked by row index. A click on the row leads to BuyingItem in one of two ways. For
 * Buddy offers, BuyingItem is handed to the result popup as its callback. For most other offers, a
 * confirmation popup calls BuyingItem on "Yes". Treasure offers, when the treasure inventory is
 * full, get an inventory-expansion prompt instead. BuyingItem checks the event-coin balance, asks
 * PlayerDataMgr to buy, and on success shows result popups and calls
 * StageSpecialShopPopup.m_UserInfoRefresh.
 */
using UnityEngine;
using ElsarixFramework;
using UnityEngine.UI;
using System;
using CustomNetwork;

public class ListItemSpecialShop : ListItem
{

	/// <summary>
	/// Set picks one of these two shelf sprites from the parity of itemIndex.
	/// </summary>
	string RShelfImgName = "image_shop_shelfR";
	string LShelfImgName = "image_shop_shelfL";

	/// <summary>
	/// Only the first Set call records this index. Later calls, including the one from
	/// OnListItemActivated, keep it. Before the first Set it is 1, which gives the left shelf.
	/// </summary>
	int itemIndex = 1;


	public UnityEngine.UI.Image sp_img_Icon { get; set; }

	public UnityEngine.UI.Text sp_txt_ItemName { get; set; }

	public UnityEngine.UI.Text sp_txt_ItemDesc { get; set; }

	public UnityEngine.UI.Image sp_img_ItemPriceIcon { get; set; }

	public UnityEngine.UI.Text sp_txt_ItemCostDigit { get; set; }

	public UnityEngine.UI.Image sp_img_ShelfImg { get; set; }

	/// <summary>
	/// Holds the last non-null offer given to Set. The click handler and BuyingItem both read it.
	/// </summary>
	SpecialShopInfo m_SpecialShopInfo;

	bool isFirstSet = false;

	/// <summary>
	/// Icon RectTransform, looked up on the first Set and reused after that.
	/// </summary>
	RectTransform rt_img;

	private enum GachaType
	{
		Treasure = 2,
		Character = 3,
	};


	public override void init()
	{
	}

	public override void OnListItemActivated()
	{

		// Re-applies the stored offer; a row enabled before its first Set has none yet.
		if (m_SpecialShopInfo != null)
			Set(m_SpecialShopInfo, itemIndex);

	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch(go.name)
		{
		case "sp_obj_EventItem":
			// A Treasure offer counts as having no free slot when the inventory size is not above
			// the owned count, for example 30 slots with 30 treasures. A "Yes" then closes every
			// popup and opens the treasure screen on its expand view, and no purchase happens.
			if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Treasure && MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber <= MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count)
			{
				StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn" , "Text" , LocalizationMgr.GetMessage(50005)),
				                            (s) =>
				                            {
					if(string.Compare(s, "Yes") == 0)
					{
						StageMgr.instance.CloseAllPopup();
						StageMgr.instance.OpenPopup("StageSetTreasure",
						                            UTIL.Hash("Open", "InvenExpand"),
						                            (s1) =>
						                            {
						});
					}
				}, false);
				return;
			}
			else if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Buddy)
			{
				// For Buddy offers the item shown comes from the first entry of specialShopItems.
				// The popup gets BuyingItem through the CallBack delegate under
				// "BuySpecialCallBack", so the purchase starts from there.
				ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_SpecialShopInfo.specialShopItems[0].ItemId);
				StageMgr.instance.OpenPopup("StageGachaAndUnLockResult", 
				                            UTIL.Hash("Type", info, "Count", 1, "ResultType", "BuddyBuyPopup", "BuddyAbility", 0, "BuySpecialCallBack", new CallBack(BuyingItem)),
				                            s=>
					                            {
				});
				return;
			}
			else
			{
				// The confirmation text takes four values: the price, the name of the first item
				// of the price type, the offer name and the current event-coin balance.
				StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn" , "Text" , LocalizationMgr.GetMessage(50110, m_SpecialShopInfo.Price, MonoSingleton<ItemTableMgr>.instance.GetItemsByType(m_SpecialShopInfo.PriceType)[0].Name, m_SpecialShopInfo.Name, MonoSingleton<PlayerData>.instance.m_evnetCoin)),
				                            (s) =>
				                            {
					// Only an exact "Yes" buys. Any other reply is just logged.
					if("Yes" == s)
					{
						BuyingItem();
					}
					else
					{
						CLog.Log(s);
					}
				}, false);
			}
			break;
		}
	}

	public delegate void CallBack();

	/// <summary>
	/// A null info keeps the previous offer in m_SpecialShopInfo.
	/// </summary>
	public void Set(SpecialShopInfo info, int index)
	{
		// With a null info the stored offer is drawn again, so a null call needs an earlier
		// non-null one.
		if(info != null)
			m_SpecialShopInfo = info;

		if(!isFirstSet)
		{
			itemIndex = index;
			isFirstSet = true;
		}

		if(rt_img == null)
		{
			rt_img = sp_img_Icon.transform.GetComponent<RectTransform>();
		}	

		// Buddy and Character icons become 90x90, while BuddyItem, Treasure, Material and Gacha
		// become 102x102. The remaining types leave the sizeDelta the icon already has.
		switch(m_SpecialShopInfo.Type)
		{
		case SpecialShopTableMgr.SpecialShopType.Coin:
		case SpecialShopTableMgr.SpecialShopType.Stamina:
		case SpecialShopTableMgr.SpecialShopType.Stamina2:
		case SpecialShopTableMgr.SpecialShopType.ExpPotion:
		case SpecialShopTableMgr.SpecialShopType.StaminaFreeCoupon:
		case SpecialShopTableMgr.SpecialShopType.None:
			break;
		case SpecialShopTableMgr.SpecialShopType.Buddy:
		case SpecialShopTableMgr.SpecialShopType.Character:
			rt_img.sizeDelta = Vector2.one * 90f;
			break;
		case SpecialShopTableMgr.SpecialShopType.BuddyItem:
		case SpecialShopTableMgr.SpecialShopType.Treasure:
		case SpecialShopTableMgr.SpecialShopType.Material:
		case SpecialShopTableMgr.SpecialShopType.Gacha:
			rt_img.sizeDelta = Vector2.one * 102f;
			break;
		}

		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_SpecialShopInfo.Icon);
		sp_txt_ItemName.text = m_SpecialShopInfo.Name;
		sp_txt_ItemDesc.text = m_SpecialShopInfo.Description;
		// The price is grouped in thousands, for example 12345 becomes "12,345" and 0 becomes "0".
		sp_txt_ItemCostDigit.text = string.Format("{0:#,##0}",m_SpecialShopInfo.Price);
		sp_img_ItemPriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemsByType(m_SpecialShopInfo.PriceType)[0].Icon);

		// Even indices get the right shelf and odd ones the left, for example index 4 gives R and
		// 3 gives L.
		if(itemIndex % 2 == 0)
		{
			sp_img_ShelfImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(RShelfImgName);
		}
		else
		{
			sp_img_ShelfImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(LShelfImgName);
		}
	}

	void BuyingItem()
	{
		// The event-coin balance is compared with the price. For example, 80 coins against a price
		// of 100 clears the loading indicator and shows message 50044 with the name of item data
		// 18.
		if(MonoSingleton<PlayerData>.instance.m_evnetCoin < m_SpecialShopInfo.Price)
		{
			StageMgr.instance.SetLoadingIndicator(false);
			StageMgr.instance.OpenPopup("StageBasicPopup", 
			                            UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(50044, MonoSingleton<ItemTableMgr>.instance.GetItemData(18).Name)), 
			                            (s)=>
				                            { });
		}
		else
		{
			// The callback receives the server payload and a success flag. On failure nothing
			// further happens here.
			MonoSingleton<PlayerDataMgr>.instance.BuySpecialShopItem(m_SpecialShopInfo.SpecialShopId , 
			                                                         (p, success)=>
				                                                         {

				if(success)
				{
					string _type = string.Empty;

					if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Coin)
						_type = "Coin";
					else if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Stamina)
						_type = "Heart";
					else if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.BuddyItem)
					{
					}
					else if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Buddy)
					{
						// For Buddy offers the payload is read as BuySpecialShopInfo. Its first
						// buddy_info entry supplies the item id (i) and ability (a0), and the
						// buddy list is reloaded before the result popup opens.
						BuySpecialShopInfo BuyInfo = p as BuySpecialShopInfo;

						if(BuyInfo.buddy_info != null && BuyInfo.buddy_info.Length > 0)
						{
							ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(BuyInfo.buddy_info[0].i);

							MonoSingleton<PlayerDataMgr>.instance.GetBuddyList((p1, success1)=> {

								if(success1)
								{
									StageMgr.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash("Type", info , "Count", 1, "ResultType", "Buddy", "BuddyAbility", BuyInfo.buddy_info[0].a0),
									                            (str2)=>{});
								}
							});
						}

					}
					else if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.StaminaFreeCoupon)
					{
						StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(70036)), (str2)=>{}, false);
					}

					if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.ExpPotion)
						_type = "Exp";

					// Buddy purchases stop here, so they get neither the generic completion
					// message nor m_UserInfoRefresh.
					if(m_SpecialShopInfo.Type == SpecialShopTableMgr.SpecialShopType.Buddy)
						return;

					// The completion message is 70047 when the first shop item is a gacha and
					// 70036 otherwise.
					if(m_SpecialShopInfo.specialShopItems[0].IsGacha)
					{
						StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(70047)), 
						                            (str) => { }, false);
					}
					else
					{
						StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(70036)), 
						                            (str) => { }, false);
					}
					StageSpecialShopPopup.m_UserInfoRefresh();
				}
			});
		}
	}
}
