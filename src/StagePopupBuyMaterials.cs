using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

using ItemInfo_ItemType = ItemTableMgr.ItemInfo_ItemType;

/// <summary>
/// Buys what an evolution still lacks of one of its ingredients ("Type", the WhatNeedToEvolveInfo
/// of the evolve screen's slot): the number owned against the number needed, the shortfall at the
/// item row's coin price, bought through BuyMaterial. Only a material is sold. Once bought, the
/// evolve screen checks its ingredients again.
/// </summary>
public class StagePopupBuyMaterials : Stage
{
	public Text sp_txt_Title { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_HaveCount { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public Button sp_btn_Buy { get; set; }
	public Text sp_txt_BuyTitle { get; set; }
	public Text sp_txt_PriceDigit { get; set; }

	private ListItemManager<ListItemTreasureMaterial> m_Material = new ListItemManager<ListItemTreasureMaterial>();

	private ItemInfo m_Item;
	private int m_BuyNumber;
	private int m_Price;

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10356);
		sp_txt_BuyTitle.text = LocalizationMgr.GetMessage(10217);
		m_Material.Add(sp_obj_Holder, "ListItemTreasureMaterial");
	}

	/// <summary>
	/// A material is owned by its stack's number, a treasure by its copies, as the evolve screen
	/// counts them.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		WhatNeedToEvolveInfo need = (WhatNeedToEvolveInfo)hash["Type"];
		m_Item = MonoSingleton<ItemTableMgr>.instance.GetItemData(need.SourceItemId);

		int owned;
		if (m_Item.ItemType == ItemInfo_ItemType.Material)
		{
			PlayerData.UserItem stack = MonoSingleton<PlayerData>.instance.GetUserMaterialList().Find(item => item.ItemId == m_Item.ItemId);
			owned = stack == null ? 0 : stack.Number;
		}
		else
			owned = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(item => item.ItemId == m_Item.ItemId).Count;
		m_BuyNumber = Math.Max(need.ItemValue - owned, 1);
		m_Price = m_Item.CoinPricesApplyEventFactor * m_BuyNumber;

		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_Item.Grade, sp_img_Frame, sp_txt_Name, m_Item.ItemId);
		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_Item.Icon);
		sp_txt_Name.text = m_Item.Name;
		sp_txt_HaveCount.text = LocalizationMgr.GetMessage(10322, owned, need.ItemValue);
		m_Material.GetList()[0].Set(m_Item, m_BuyNumber);
		m_Material.GetList()[0].OnListItemActivated();
		sp_txt_PriceDigit.text = string.Format("{0:#,##0}", m_Price);
		sp_btn_Buy.interactable = m_Item.ItemType == ItemInfo_ItemType.Material;

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				Close("No");
				break;

			case "sp_btn_Buy":
				Buy();
				break;
		}
	}

	void Buy()
	{
		if (m_Price > MonoSingleton<PlayerData>.instance.Coin)
		{
			StageEnhanceTreasure.OfferShop(ItemInfo_ItemType.Coin, () => { });
			return;
		}

		sp_btn_Buy.interactable = false;
		MonoSingleton<PlayerDataMgr>.instance.BuyMaterial(m_Item.ItemId, m_BuyNumber, (int)ItemInfo_ItemType.Coin, (p, success) =>
		{
			sp_btn_Buy.interactable = true;
			if (!success)
				return;

			Close("Yes");
			// The evolve screen reprices and checks its ingredients again each time it is opened.
			MonoSingleton<StageMgr>.instance.GetStageObj("StageEvolveTreasure").GetComponent<Stage>().OnPopupOpened(null, null);
		});
	}

	void Close(string answer)
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (PopupCallback != null)
			PopupCallback(answer);
	}
}
