using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;
using ItemInfo_ItemType = ItemTableMgr.ItemInfo_ItemType;

/// <summary>
/// Enhancement screen for one selected treasure, as StageEvolveTreasure is for evolution: the
/// treasure's level and the price of the next one (its item row's WhatNeedToEnhance, up to config
/// MaxTreasureEnhanceStep), paid in coins or cash through EnhanceTreasure, then
/// StageEnhanceTreasureResult. TreasureItemData is null whenever nothing is selected.
/// </summary>
public class StageEnhanceTreasure : Stage {
    public Text sp_txt_Title { get; set; }

    public GameObject sp_obj_EmptyBG { get; set; }
    public Text sp_txt_EmptySelecttitle { get; set; }

    public GameObject sp_obj_SelectBG { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Image sp_img_NoImPrinting { get; set; }
    public GameObject sp_obj_EvolveMark { get; set; }
    public Text sp_txt_Name { get; set; }
    public Text sp_txt_Level { get; set; }
    public Text sp_txt_NowLevel { get; set; }
    public Text sp_txt_NextLevel { get; set; }

    public Button sp_btn_CoinBtn { get; set; }
    public Button sp_btn_CashBtn { get; set; }
    public Text sp_txt_CoinBtnDigit { get; set; }
    public Text sp_txt_CashBtnDigit { get; set; }
    public Text sp_txt_CoinBtnInfo { get; set; }
    public Text sp_txt_CashBtnInfo { get; set; }

    /// <summary>
    /// What StagePopupSelectTreasure calls when the player picks a treasure for this screen.
    /// </summary>
    public static StageEvolveTreasure.SelectTreasure selecttreasure;

    private PlayerData.UserTreasureItem TreasureItemData;
    /// <summary>
    /// The next level's price row; null when nothing is selected or the treasure is at the top level.
    /// </summary>
    private WhatNeedToEnhanceInfo m_NextPrice;

    /// <summary>
    /// The result popup's outcome by the levels one enhancement gained.
    /// </summary>
    private static readonly string[] EnhanceResultType = { "Fail", "Success", "BigSucess" };

    public override void init() {
        selecttreasure = IsSelectTreasure;

        sp_txt_Title.text = LocalizationMgr.GetMessage(10334);
        sp_txt_EmptySelecttitle.text = LocalizationMgr.GetMessage(15600);
        sp_txt_CoinBtnInfo.text = LocalizationMgr.GetMessage(10361);
        sp_txt_CashBtnInfo.text = LocalizationMgr.GetMessage(10362);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback) {
        PopupCallback = callback;
        SetTreasureUI();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go) {
        base.OnBtnClickEvent(go);

        switch (go.name) {
            case "Button_Close":
                StageMgr.instance.CloseCurPopup();
                if (PopupCallback != null)
                    PopupCallback("No");
                break;

            case "Button_EmptyTreasure":
            case "sp_img_Frame":
                StageMgr.instance.OpenPopup("StagePopupSelectTreasure", Hash("Type", StagePopupSelectTreasure.TreasureType.Enhance), str => { });
                break;

            case "sp_btn_CoinBtn":
                GetAbleEnhance(false);
                break;

            case "sp_btn_CashBtn":
                GetAbleEnhance(true);
                break;
        }
    }

    public void IsSelectTreasure(ListItemTreasure treasure, bool tabEvolve) {
        TreasureItemData = treasure.GetTreasureInfo();
        SetTreasureUI();
    }

    /// <summary>
    /// Shows the selected treasure as the player's list holds it now, with the price of its next
    /// level; at the top level both prices read Max and the buttons stay off.
    /// </summary>
    private void SetTreasureUI() {
        if (TreasureItemData != null)
            TreasureItemData = PlayerData.instance.GetUserTreasureInfo(TreasureItemData.UID);

        sp_obj_EmptyBG.SetActive(TreasureItemData == null);
        sp_obj_SelectBG.SetActive(TreasureItemData != null);
        m_NextPrice = null;

        if (TreasureItemData == null) {
            sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = false;
            sp_txt_CoinBtnDigit.text = sp_txt_CashBtnDigit.text = "0";
            return;
        }

        ItemInfo TreasureData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(TreasureData.Grade, sp_img_Frame, sp_txt_Name, TreasureData.ItemId);
        sp_obj_EvolveMark.SetActive(TreasureItemData.IsEvolve == 1);
        sp_img_Icon.sprite = DataMgr.instance.GetSprite(TreasureItemData.IsEvolve == 1 ? TreasureData.EvloveIcon : TreasureData.Icon);
        sp_txt_Name.text = TreasureItemData.IsEvolve == 1 ? TreasureData.EvolveName : TreasureData.Name;
        sp_img_NoImPrinting.gameObject.SetActive(TreasureData.InGameItemType == TomInGameObject.TYPE.CharacterTreasure);
        if (sp_img_NoImPrinting.gameObject.activeSelf)
            sp_img_NoImPrinting.sprite = ItemTableMgr.instance.GetRunnerTreasureCharIcon(TreasureData.ListItemAbility[0].Ability);

        int level = TreasureItemData.EnhanceLevel;
        sp_txt_Level.text = level == 0 ? string.Empty : "+" + level.ToString();
        sp_txt_NowLevel.text = LocalizationMgr.GetMessage(10318, level);

        if (level < ConfigTableMgr.instance.GetConfigData("MaxTreasureEnhanceStep"))
            m_NextPrice = TreasureData.ListWhatNeedToEnhance.Find(item => item.EnhanceLevel == level + 1 && item.ItemType == ItemInfo_ItemType.Treasure);

        if (m_NextPrice == null) {
            sp_txt_NextLevel.text = sp_txt_CoinBtnDigit.text = sp_txt_CashBtnDigit.text = LocalizationMgr.GetMessage(10241);
        } else {
            sp_txt_NextLevel.text = LocalizationMgr.GetMessage(10318, level + 1);
            sp_txt_CoinBtnDigit.text = string.Format("{0:#,##0}", m_NextPrice.CoinPrices);
            sp_txt_CashBtnDigit.text = string.Format("{0:#,##0}", m_NextPrice.CashPrices);
        }
        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = m_NextPrice != null;
    }

    /// <summary>
    /// A shortage offers the currency's shop, as the evolve screen does; else the treasure is
    /// enhanced, the treasure screen relists it and the result shows the levels gained.
    /// </summary>
    private void GetAbleEnhance(bool IsCashBtn) {
        ItemInfo_ItemType price_type = IsCashBtn ? ItemInfo_ItemType.Cash : ItemInfo_ItemType.Coin;
        int requestPrice = IsCashBtn ? m_NextPrice.CashPrices : m_NextPrice.CoinPrices;
        long userPrice = IsCashBtn ? PlayerData.instance.Cash : PlayerData.instance.Coin;

        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = false;

        if (requestPrice > userPrice) {
            OfferShop(price_type, () => sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = true);
            return;
        }

        int oldLevel = TreasureItemData.EnhanceLevel;
        PlayerDataMgr.instance.EnhanceTreasure(TreasureItemData.UID, (int)price_type, (p, success) => {
            SetTreasureUI();
            if (!success || TreasureItemData == null)
                return;

            GAHelper.GALogEvent(GAHelper.GAEventCategory.Treasure, "Enhance", IsCashBtn ? "Cash" : "Coin", TreasureItemData.ItemId);
            StageSetTreasure.instance.InvenInit();
            StageSetTreasure.instance.SlotInit();

            int gained = Mathf.Clamp(TreasureItemData.EnhanceLevel - oldLevel, 0, EnhanceResultType.Length - 1);
            StageMgr.instance.OpenPopup("StageEnhanceTreasureResult", UTIL.Hash("Type", EnhanceResultType[gained], "ItemInfo", TreasureItemData), str => { });
        });
    }

    /// <summary>
    /// Offers the shop of the currency that is short, as the evolve screen does; answered runs on
    /// either answer.
    /// </summary>
    public static void OfferShop(ItemInfo_ItemType priceType, Action answered) {
        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025,
        ItemTableMgr.instance.GetItemData((int)priceType + 1).Name)), str => {
            answered();

            if (str == "Yes") {
                StageMgr.instance.CloseAllPopup();
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", priceType == ItemInfo_ItemType.Cash ? "Diamond" : "Gold"), str2 => { });
            }
        });
    }

    /// <summary>
    /// Writes each ability's text, one a line, in colour, at the enhancement level levelStep away
    /// from the treasure's own. No table gives an ability's values per enhancement level, so every
    /// level shows the table's values, as the detail screens do.
    /// </summary>
    public static void m_GetEnhanceTreasureInfo(int levelStep, List<ItemAbilityInfo> abilities, Text text, string colour) {
        List<string> lines = new List<string>();
        ItemLocalizationTableMgr localization = ItemLocalizationTableMgr.instance;

        foreach (ItemAbilityInfo ability in abilities) {
            string format = localization.GetStringFormat(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, ability.ItemAbilityId);
            string[] values = string.IsNullOrEmpty(format) ? new string[0] :
                localization.GetFormatsString(format.Split('^'), null, ItemTableMgr.instance.GetItemData(ability.ItemId), ability.ItemAbilityId, 0);
            string line;
            StageSetTreasure.instance.TryFormat(ability.AbilitySkillDescription, out line, values);
            lines.Add(colour + line + "</color>");
        }

        text.text = string.Join("\n", lines);
    }

    private void OnDisable() {
        // Each reopen of the screen starts with no selection.
        TreasureItemData = null;
    }
}
