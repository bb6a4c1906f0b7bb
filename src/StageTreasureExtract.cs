/*
 * Fills a confirm popup with one treasure taken from the hash and the mystery material count its
 * extraction gives, as StageSetTreasure reckons it at opening. Button_Extract sends the treasure
 * to PlayerDataMgr.Extract. Only a successful answer records the quest progress, closes two
 * popups, refreshes the treasure screen and reports the count. Button_Close answers "No".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks whether to extract the treasure that StageTreasureDetail hands over ("ItemInfo", with its
/// effect text "ItemDescription"), showing the mystery material it gives, and extracts it as the
/// treasure screen's multi-extraction does one treasure: the detail closes with it.
/// </summary>
public class StageTreasureExtract : Stage
{
	public Text sp_txt_Title { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_Description { get; set; }
	public Text sp_txt_Notice { get; set; }
	public Text sp_txt_Warning { get; set; }
	public Text sp_txt_ExtractDigit { get; set; }
	public Text sp_txt_ExtractTitle { get; set; }

	/// <summary>
	/// Set when the popup opens and read again in the extraction callback.
	/// </summary>
	private PlayerData.UserTreasureItem m_Treasure;
	/// <summary>
	/// Taken at opening, so the result message repeats the count the player was shown.
	/// </summary>
	private int m_ExtractNumber;

	#region Init
	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage((int)eTextType.TEXT_TREASURE_Promotion);
		sp_txt_ExtractTitle.text = LocalizationMgr.GetMessage(10340);
		sp_txt_Notice.text = LocalizationMgr.GetMessage(50011);
		sp_txt_Warning.text = LocalizationMgr.GetMessage(50012);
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
		m_ExtractNumber = StageSetTreasure.instance.GetExtractItemNumber(m_Treasure.ItemId);
		sp_txt_ExtractDigit.text = m_ExtractNumber.ToString();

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

			case "Button_Extract":
				List<PlayerData.UserItem> extractList = new List<PlayerData.UserItem>();
				// A one-element list, built from the treasure's ItemId and UID.
				extractList.Add(new PlayerData.UserItem(m_Treasure.ItemId, m_Treasure.UID));
				MonoSingleton<PlayerDataMgr>.instance.Extract(extractList, (p, success) =>
				{
					// On failure nothing changes and this popup stays open.
					if (success)
					{
						// Counts one item of this ItemId toward the BringCount_SpecificItem quest
						// condition.
						MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, 1, m_Treasure.ItemId);
						// This popup, then the extracted treasure's detail under it.
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
						// The inventory and slots are refreshed only after both popups have
						// closed.
						StageSetTreasure.instance.InvenInit();
						StageSetTreasure.instance.SlotInit();
						// The result popup opens on top and ignores its answer.
						MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50062, m_ExtractNumber)), delegate (string str) { }, false);
						if (PopupCallback != null)
							PopupCallback("Yes");
					}
				});
				break;
		}
	}
	#endregion
}
