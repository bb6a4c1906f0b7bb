/*
 * Fills a treasure book entry's detail popup from the hash it is opened with, and closes it on
 * Close. init sets the two fixed titles. OnPopupOpened reads the entry's ItemInfo, the owned item
 * and the entry's form, then draws the icon, name, evolve mark and badge from them. It leaves the
 * effect text to StageSetTreasure.
 */
using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A treasure book entry's detail, as StageTreasureDetail shows an owned treasure: the treasure in
/// the entry's form ("IsEvolve"), whether the player owns it ("UserItemInfo", null when not) and
/// its effects as the book words them.
/// </summary>
public class StagePopupTreasureBookDetail : Stage
{
	public Text sp_txt_Title { get; set; }
	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Image sp_img_NoImPrinting { get; set; }
	public GameObject sp_obj_EvolveMark { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_Owned { get; set; }
	public Text sp_txt_EquippedEffectTitle { get; set; }
	public Text sp_txt_EquippedEffectInfo { get; set; }

	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(10375);
		sp_txt_EquippedEffectTitle.text = LocalizationMgr.GetMessage((int)eTextType.TEXT_TREASURE_EQUIPED_EFFECT_TITLE);
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		PlayerData.UserTreasureItem userItem = (PlayerData.UserTreasureItem)hash["UserItemInfo"];
		ItemInfo info = (ItemInfo)hash["ItemInfo"];
		// Unboxing needs "IsEvolve" present as a bool; a missing key throws.
		bool isEvolve = (bool)hash["IsEvolve"];

		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_Frame, sp_txt_Name, info.ItemId);
		sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(isEvolve ? info.EvloveIcon : info.Icon);
		sp_txt_Name.text = isEvolve ? info.EvolveName : info.Name;
		sp_obj_EvolveMark.SetActive(isEvolve);
		// The owned text is message 10332 when the player has the treasure and 15601 when userItem
		// is null.
		sp_txt_Owned.text = LocalizationMgr.GetMessage(userItem != null ? 10332 : 15601);

		// A character treasure's badge shows its runner icon, taken from its first ability, so
		// that list must not be empty. Any other treasure shows the event icon only when EventMark
		// is nonzero.
		if (info.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
		{
			sp_img_NoImPrinting.sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
			sp_img_NoImPrinting.gameObject.SetActive(true);
		}
		else
		{
			sp_img_NoImPrinting.gameObject.SetActive(info.EventMark != 0);
			if (info.EventMark != 0)
				sp_img_NoImPrinting.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));
		}

		// userItem is passed on even when null, with the book's text size.
		StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureDetailBook, sp_txt_EquippedEffectInfo, isEvolve, userItem, info);

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				// The only answer this popup gives is "No".
				if (PopupCallback != null)
					PopupCallback("No");
				break;
		}
	}
}
