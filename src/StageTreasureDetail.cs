using UnityEngine;
using System.Collections;
using ElsarixFramework;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using LitJson;
using System.Security.Cryptography;
#if CashShopUnity
using UnityEngine.Purchasing;
#endif


public class StageTreasureDetail : Stage {

	private ListItemManager<ListItemTreasure> m_itemList = new ListItemManager<ListItemTreasure>();

	public Text sp_txt_Title { get; set; }
	public Text sp_txt_CollectionTitle { get; set; }
	public Text sp_txt_CollectionInfo { get; set; }
	public Text sp_txt_EvolvedFromeTitle { get; set;}
	public GameObject sp_obj_itemholder { get; set; }
	public Text sp_txt_EquipTitle { get; set; }
	public Text sp_txt_SellTitle { get; set; }
	public Text sp_txt_ExtractTitle { get; set; }

	public Image sp_img_Frame { get; set; }
	public Image sp_img_Icon { get; set; }
	public Text sp_txt_Name { get; set; }
	public Text sp_txt_EquippedEffectTitle { get; set; }
	public Text sp_txt_EquippedEffectInfo { get; set; }
	public GameObject sp_obj_EvolveFrom { get; set; }
	public Button sp_btn_Eqip { get; set; }
	public GameObject sp_obj_EvolveMark { get; set; }

	public Image sp_img_EvolveFrame { get; set; }
	public Image sp_img_EvolveIcon { get; set; }
	public GameObject sp_obj_EvolveMarkMini { get; set; }
	public GameObject sp_obj_ScrollContent { get; set; }
	public Image sp_img_NoImPrinting { get; set; }

	private PlayerData.UserTreasureItem m_Iteminfo = null;


	#region Set Varible

	#endregion

	#region Init
	public override void init()
	{
		LocalInit ();
	}
	#endregion

	#region Open

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		if(hash.ContainsKey("ItemInfo"))
		{
			m_Iteminfo = (PlayerData.UserTreasureItem)hash["ItemInfo"];
			DetailSet();
			BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
		}
	}

	#endregion

	#region SetInfo

	void SelectTreasure(GameObject select)
	{
		MonoSingleton<ListenerManager>.instance.SendDirectEvent("TreasureEquip");
	}
	#endregion

	#region Local
	#region Event

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			if(PopupCallback != null)
				PopupCallback("No");
			break;

		case "sp_btn_Eqip":
				StageSetTreasure.instance.sp_obj_SlotChageBtn1.SetActive(false);
				StageSetTreasure.instance.sp_obj_SlotChageBtn2.SetActive(false);
				StageSetTreasure.instance.sp_obj_SlotChageBtn3.SetActive(false);
				StageSetTreasure.instance.sp_obj_SlotChageBtn4.SetActive(false);
				StageSetTreasure.instance.sp_obj_SlotChageBtn5.SetActive(false);
				StageSetTreasure.instance.sp_obj_SlotChageBtn6.SetActive(false);
				StageSetTreasure.instance.EquipTreasure(true);
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
			break;

		case "Button_Sell":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureSell", Hash (
				"ItemInfo",m_Iteminfo,
				"ItemDescription", sp_txt_EquippedEffectInfo.text
			), (string str) =>
				{
					
				}, false);
			break;
		case "Button_Extract":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureExtract", Hash (
				"ItemInfo",m_Iteminfo,
				"ItemDescription", sp_txt_EquippedEffectInfo.text
			), (string str) =>
				{
					
				}, false);
			break;
		}
	}
	#endregion
	#region Local

	void LocalInit()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_TAB_TITLE_TREASURE); 						//타이틀
		sp_txt_CollectionTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_TREASURE_COLLECTION_TITLE);	//수집,강화방법 타이틀
		sp_txt_EvolvedFromeTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_TREASURE_EVOLVED_FROM_TITLE);	// 진화 전 보물 타이틀
		sp_txt_EquipTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_COMMON_EQUIP);						//장착
		sp_txt_EquippedEffectTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_TREASURE_EQUIPED_EFFECT_TITLE); //장착 효과
		sp_txt_ExtractTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_TREASURE_Promotion);				// 유전
		sp_txt_SellTitle.text = LocalizationMgr.GetMessage ((int)eTextType.TEXT_COMMON_SELL);						// 판매
	}
	#endregion

	#region  SettingUI
	void DetailSet()
	{
		ItemInfo itemdata = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Iteminfo.ItemId);
        List<ItemAbilityInfo> ablist = itemdata.ListItemAbility;
		sp_obj_ScrollContent.transform.localPosition = new Vector2(sp_obj_ScrollContent.transform.localPosition.x, 0);
		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemdata.Grade, sp_img_Frame, sp_txt_Name, itemdata.ItemId);
		sp_txt_EquippedEffectInfo.text = itemdata.Description;
		if(MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find(r => r.UID == m_Iteminfo.UID) != null
			|| (ablist.Count > 0 && ablist[0].Ability != null && ablist[0].Ability.TriggerType == ItemTableMgr.Ability_TriggerType.EffectiveWhileHave))
			sp_btn_Eqip.interactable = false;
		else
			sp_btn_Eqip.interactable = true;
		if(m_Iteminfo.IsEvolve == 0)
		{
			sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite (itemdata.Icon);
			sp_txt_Name.text = itemdata.Name;
			sp_obj_EvolveMark.SetActive(false);
			sp_obj_itemholder.gameObject.SetActive(true);
			sp_obj_EvolveFrom.SetActive(true);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemdata.Grade, sp_img_EvolveFrame, null, itemdata.ItemId);
			sp_img_EvolveIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite (itemdata.EvloveIcon);

		}
		else
		{
			sp_obj_EvolveMark.SetActive(true);
			sp_obj_itemholder.gameObject.SetActive(false);
			sp_obj_EvolveFrom.SetActive(false);
			sp_txt_Name.text = itemdata.EvolveName;
			sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite (itemdata.EvloveIcon);
		}

        if (itemdata.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
        {
			sp_img_NoImPrinting.sprite = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(ablist[0].Ability);

			sp_img_NoImPrinting.gameObject.SetActive(true);
        }
        else
        {
			sp_img_NoImPrinting.gameObject.SetActive(false);
			if (itemdata.EventMark != 0)
            {
				Sprite spirteMask = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));
				sp_img_NoImPrinting.sprite = spirteMask;
				sp_img_NoImPrinting.gameObject.SetActive(true);
			}
		}

		sp_img_EvolveFrame.gameObject.SetActive(!sp_obj_EvolveMark.activeSelf);
		sp_obj_EvolveMarkMini.SetActive(!sp_obj_EvolveMark.activeSelf);
		StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureDetail, sp_txt_EquippedEffectInfo, m_Iteminfo.IsEvolve == 1, m_Iteminfo);
		sp_txt_CollectionInfo.text = string.Empty;
		if (StageLobby.instance != null)
		{
			sp_txt_CollectionInfo.text = StageLobby.instance.GetCollectMethod_Item_Handler(itemdata, "<size=24>▶</size>");
		}
	}
	void SetTreasureScroll()
	{
        List<ItemInfo> evolvefromList = MonoSingleton<ItemTableMgr>.instance.GetTreasureEvolvedListFromThis(m_Iteminfo.ItemId);

		int listcount = evolvefromList.Count;
		for (int i=0; i<listcount;i++)
		{
			if (m_itemList.GetList().Count <= i)
			{
                m_itemList.Add(sp_obj_itemholder, "ListItemTreasure");
			}
            m_itemList.GetList()[i].gameObject.SetActive(true);
			m_itemList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.None, null, evolvefromList[i], false);

		}

		for (int j=listcount; j<m_itemList.GetList().Count;j++)
		{
            m_itemList.GetList()[j].gameObject.SetActive(false);
		}
	}
	#endregion
	#endregion
}
