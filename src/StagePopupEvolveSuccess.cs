/*
 * Fills the success popup from the treasure passed in "Type" and its item data, then has
 * StageSetTreasure rebuild its inventory and slots. Close closes the popup and reports "No".
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the treasure that StageEvolveTreasure has just evolved ("Type"): its evolved icon, name
/// and effect. The treasure screen under it lists the treasures as the evolution left them.
/// </summary>
public class StagePopupEvolveSuccess : Stage
{
	public Text sp_txt_Title { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_EffectInfo { get; set; }

	#region Init
	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10359);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		// An explicit cast, so "Type" must hold a PlayerData.UserTreasureItem.
		PlayerData.UserTreasureItem treasure = (PlayerData.UserTreasureItem)hash["Type"];
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(treasure.ItemId);
		// Colours the frame and name for the item's grade; the name text itself is filled right
		// after.
		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_Name, info.ItemId);
		// Uses the evolved icon and name, not the base ones.
		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.EvloveIcon);
		sp_txt_Name.text = info.EvolveName;
		// The effect text is written for the treasure as it now is after evolving.
		StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureEvolve, sp_txt_EffectInfo, true, treasure, null, 20, true);
		// The treasure screen below redraws its inventory and slots so they match the evolution.
		StageSetTreasure.instance.InvenInit();
		StageSetTreasure.instance.SlotInit();

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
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
		}
	}
	#endregion
}
