/*
 * Fills a confirm popup with one treasure taken from the hash. Button_Sell passes its UID and
 * ItemId to PlayerDataMgr.SellTreasure. On success it closes this popup and the detail, refreshes
 * the treasure inventory and slots, and answers "Yes". Button_Close answers "No".
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to sell the treasure that StageTreasureDetail hands over ("ItemInfo", with its
/// effect text "ItemDescription"), and sells it: the detail closes with it, and the treasure
/// screen shows the treasure gone.
/// </summary>
public class StageTreasureSell : Stage
{
	public Text sp_txt_Title { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_Description { get; set; }
	public Text sp_txt_Notice { get; set; }
	public Text sp_txt_SellTitle { get; set; }

	private PlayerData.UserTreasureItem m_Treasure;

	#region Init
	public override void init()
	{
		sp_txt_Title.text = sp_txt_SellTitle.text = LocalizationMgr.GetMessage((int)eTextType.TEXT_COMMON_SELL);
		sp_txt_Notice.text = LocalizationMgr.GetMessage(10395);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		// The hash must hold a UserTreasureItem under "ItemInfo"; otherwise the cast or the next
		// line throws.
		m_Treasure = (PlayerData.UserTreasureItem)hash["ItemInfo"];
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Treasure.ItemId);
		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_Name, info.ItemId);
		// IsEvolve 0 picks the base icon and name; any other value picks the evolved ones.
		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_Treasure.IsEvolve == 0 ? info.Icon : info.EvloveIcon);
		sp_txt_Name.text = m_Treasure.IsEvolve == 0 ? info.Name : info.EvolveName;
		sp_txt_Description.text = (string)hash["ItemDescription"];

		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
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

			case "Button_Sell":
				// The sale is identified by both UID and ItemId. A failed sale leaves this popup
				// open and gives no answer.
				MonoSingleton<PlayerDataMgr>.instance.SellTreasure(m_Treasure.UID, m_Treasure.ItemId, (p, success) =>
				{
					if (success)
					{
						// This popup, then the sold treasure's detail under it.
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						// The refresh comes after both closes, so the sold treasure no longer
						// appears in the inventory or its slots.
						StageSetTreasure.instance.InvenInit();
						StageSetTreasure.instance.SlotInit();
						if (PopupCallback != null)
							PopupCallback("Yes");
					}
				});
				break;
		}
	}
	#endregion
}
