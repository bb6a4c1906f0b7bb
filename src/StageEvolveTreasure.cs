/*
 * Lets the player pick an owned treasure, shows what its evolution costs and needs, and spends
 * coin or cash to evolve it. init gathers the three requirement slots into parallel lists,
 * subscribes IsSelectTreasure to the static selecttreasure delegate and fills the localized
 * labels. A selection fills the header and calls IsEnhanceCheck, which caches the prices and then
 * calls UpdateSubTresureForEvolve to mark missing requirements and enable or disable both price
 * buttons. A price button runs GetAbleEvolve, which either offers the shop or sends the evolve
 * request, refreshes the affected inventories and starts OnEvolveEffect to show the result.
 * TreasureItemData is the shared selection, ClearUI resets it to null, and the PlayerData
 * animation flag blocks closing and a second effect while one plays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;
using TangentFramework.HttpNetwork;
using ItemInfo_ItemType = ItemTableMgr.ItemInfo_ItemType;

/// <summary>
/// Stage subclass driven through the overridden init, OnPopupOpened and OnBtnClickEvent hooks; UI
/// references are the sp_ properties, and button clicks are routed by GameObject name.
/// </summary>
public class StageEvolveTreasure : Stage {
    public Text sp_txt_Title { get; set; }

    public GameObject sp_obj_EmptyBG { get; set; }
    public GameObject sp_obj_SelectBG { get; set; }

    public Text sp_txt_Emptytitle { get; set; }
    public Text sp_txt_EmptySelecttitle { get; set; }
    public Text sp_txt_EmptyIngredients { get; set; }

    public Text sp_txt_SelectTitle { get; set; }
    public Text sp_txt_SelectIngredients { get; set; }

    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }

    /// <summary>
    /// Slot objects for requirement positions 0 to 2; init adds them to m_SlotList in this order,
    /// so requirement i always drives slot i+1.
    /// </summary>
    public GameObject sp_obj_Slot1 { get; set; }
    public GameObject sp_obj_Slot2 { get; set; }
    public GameObject sp_obj_Slot3 { get; set; }

    /// <summary>
    /// Overlays shown on a slot when the user holds less than the required amount of that
    /// requirement.
    /// </summary>
    public GameObject sp_obj_NotHaveSlot1 { get; set; }
    public GameObject sp_obj_NotHaveSlot2 { get; set; }
    public GameObject sp_obj_NotHaveSlot3 { get; set; }

    public Image sp_img_FrameSlot1 { get; set; }
    public Image sp_img_FrameSlot2 { get; set; }
    public Image sp_img_FrameSlot3 { get; set; }

    public Image sp_img_IconSlot1 { get; set; }
    public Image sp_img_IconSlot2 { get; set; }
    public Image sp_img_IconSlot3 { get; set; }

    public Text sp_txt_EmptyInfo { get; set; }

    public GameObject sp_obj_NowSelectBg { get; set; }
    public GameObject sp_obj_NowSelectEmptyBg { get; set; }

    public Image sp_img_NowFrame { get; set; }
    public Image sp_img_NowIcon { get; set; }
    public Text sp_txt_NowName { get; set; }

    public Text sp_txt_EquipTitle { get; set; }
    public Text sp_txt_EquipInfo { get; set; }
    public Text sp_txt_SuccessInfo { get; set; }

    public Button sp_btn_CoinBtn { get; set; }
    public Button sp_btn_CashBtn { get; set; }

    public Text sp_txt_CoinBtnTitle { get; set; }
    public Text sp_txt_CoinBtnDigit { get; set; }
    public Text sp_txt_CoinBtnInfo { get; set; }

    public Text sp_txt_CashBtnTitle { get; set; }
    public Text sp_txt_CashBtnDigit { get; set; }
    public Text sp_txt_CashBtnInfo { get; set; }

    public Text sp_txt_NomalSuccessInfo { get; set; }

    public Text sp_txt_Level1 { get; set; }
    public Text sp_txt_Level2 { get; set; }

    /// <summary>
    /// Badge images on the large and summary icons: a character icon for character treasures, an
    /// event icon for event-marked ones, hidden otherwise.
    /// </summary>
    public Image sp_img_NoImPrinting { get; set; }
    public Image sp_img_NoImPrinting2 { get; set; }

    /// <summary>
    /// The selected treasure, or null when nothing is selected; IsEnhanceCheck returns early on
    /// null, and the methods it calls dereference this without checking.
    /// </summary>
    private PlayerData.UserTreasureItem TreasureItemData;
    /// <summary>
    /// Four parallel lists of three entries each, indexed by requirement position. The requirement
    /// loops index them directly, so a treasure's evolution list is expected to have at most three
    /// entries.
    /// </summary>
    private List<Image> m_SlotFrameList = new List<Image>();
    private List<Image> m_SlotIconList = new List<Image>();
    private List<GameObject> m_SlotList = new List<GameObject>();
    private List<GameObject> m_SlotNotHave = new List<GameObject>();
    /// <summary>
    /// Requirement entry per slot, rewritten on each requirement refresh; the plus buttons pass
    /// entry i to the buy popup, so it holds entries only after a treasure has been evaluated.
    /// </summary>
    private List<WhatNeedToEvolveInfo> m_MaterialInfo = new List<WhatNeedToEvolveInfo>();

    /// <summary>
    /// Signature shared by the PlayerDataMgr inventory refresh methods, so several can be chained
    /// into one multicast delegate and invoked with one result callback.
    /// </summary>
    public delegate void Receive(AbstractPlayerDataStream.OnResult resultFunc);
    public delegate void SelectTreasure(ListItemTreasure treasure, bool tabEvolve);

    /// <summary>
    /// Static, so other code can push a selection into the live instance; OnDestroy removes this
    /// handler and then nulls the delegate, which drops every subscriber.
    /// </summary>
    public static SelectTreasure selecttreasure;

    /// <summary>
    /// Celebration effect created once in init and switched on and off by OnEvolveEffect.
    /// </summary>
    private GameObject EvolveEffect;
    /// <summary>
    /// Prices cached by IsEnhanceCheck and read by GetAbleEvolve; they start at 0 and are not reset
    /// by ClearUI, so they keep the last matched row's values.
    /// </summary>
    private int CashPrice;
    private int CoinPrice;

    /// <summary>
    /// Chain of inventory refreshes, rebuilt after each successful evolve request.
    /// </summary>
    private Receive _mainReceive;

    /// <summary>
    /// Order matters: the slot lists must be filled before anything indexes them, and ClearUI runs
    /// before the subscription so the empty state shows until a treasure is chosen.
    /// </summary>
    public override void init() {
        m_SlotList.Add(sp_obj_Slot1);
        m_SlotList.Add(sp_obj_Slot2);
        m_SlotList.Add(sp_obj_Slot3);
        m_SlotNotHave.Add(sp_obj_NotHaveSlot1);
        m_SlotNotHave.Add(sp_obj_NotHaveSlot2);
        m_SlotNotHave.Add(sp_obj_NotHaveSlot3);
        m_SlotFrameList.Add(sp_img_FrameSlot1);
        m_SlotFrameList.Add(sp_img_FrameSlot2);
        m_SlotFrameList.Add(sp_img_FrameSlot3);
        m_SlotIconList.Add(sp_img_IconSlot1);
        m_SlotIconList.Add(sp_img_IconSlot2);
        m_SlotIconList.Add(sp_img_IconSlot3);

        EvolveEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_congrats", new Vector3(1, 15.3f, 0), Vector3.one);

        ClearUI();
        selecttreasure += IsSelectTreasure;

        LocalInit();
    }

    /// <summary>
    /// Refreshes prices and requirement counts for a kept selection; IsEnhanceCheck does nothing
    /// when no treasure is selected.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback) {
        IsEnhanceCheck();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go) {
        base.OnBtnClickEvent(go);

        switch (go.name) {
            case "Button_Close":
                // Closing is ignored while the animation flag is set, so the effect coroutine can
                // finish; callers receive "No" through PopupCallback.
                if (!PlayerData.instance.IsAnimationing()) {
                    ClearUI();
                    StageMgr.instance.CloseCurPopup();

                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;

            case "Button_PlusSlot1":
                // Each plus button opens the buy-materials popup for the requirement shown in its
                // slot.
                StageMgr.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[0]), str => { });
                break;

            case "Button_PlusSlot2":
                StageMgr.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[1]), str => { });
                break;

            case "Button_PlusSlot3":
                StageMgr.instance.OpenPopup("StagePopupBuyMaterials", UTIL.Hash("Type", m_MaterialInfo[2]), str => { });
                break;

            case "Button_EmptyTreasure":
            case "sp_img_Frame":
                // Both the empty placeholder and the filled frame open the selection popup in
                // Evolve mode; the callback given here ignores its result.
                StageMgr.instance.OpenPopup("StagePopupSelectTreasure", Hash("Type", StagePopupSelectTreasure.TreasureType.Evolve), str => { });
                break;

            case "sp_btn_CoinBtn":
                GetAbleEvolve(false);
                break;

            case "sp_btn_CashBtn":
                GetAbleEvolve(true);
                break;
        }
    }

    /// <summary>
    /// Fills both the large slot and the summary panel from the chosen list item. The level label
    /// is "+N" or empty, so EnhanceLevel 3 shows "+3" and 0 shows nothing.
    /// </summary>
    public void IsSelectTreasure(ListItemTreasure treasure, bool tabEvolve) {
        TreasureItemData = treasure.GetTreasureInfo();

        sp_txt_Level1.text = TreasureItemData.EnhanceLevel == 0 ? string.Empty : "+" + TreasureItemData.EnhanceLevel.ToString();
        sp_txt_Level2.text = TreasureItemData.EnhanceLevel == 0 ? string.Empty : "+" + TreasureItemData.EnhanceLevel.ToString();

        var TreasureData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);

        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(TreasureData.Grade, sp_img_Frame, null, TreasureData.ItemId);
        sp_img_Icon.sprite = DataMgr.instance.GetSprite(TreasureData.Icon);

        // The summary uses the grade colors with its name label and the EvloveIcon sprite instead
        // of the plain Icon.
        StageLobby.instance.SetIcon_ItemIconColorSet_Handler(TreasureData.Grade, sp_img_NowFrame, sp_txt_NowName, TreasureData.ItemId);
        sp_img_NowIcon.sprite = DataMgr.instance.GetSprite(TreasureData.EvloveIcon);

        sp_txt_NowName.text = ItemLocalizationTableMgr.instance.GetTranslateString(
                                  ItemLocalizationTableMgr.TableName.ItemName, TreasureItemData.ItemId);

        sp_obj_NowSelectEmptyBg.SetActive(false);
        sp_obj_NowSelectBg.SetActive(true);

        // Runs before SelectBG is shown so prices, slots and button states are current when the
        // panel appears.
        IsEnhanceCheck();

        sp_obj_SelectBG.SetActive(true);
        sp_img_Icon.gameObject.SetActive(true);

        // Writes the equipped-effect description of the selected treasure into sp_txt_EquipInfo.
        StageSetTreasure.instance.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureEvolve, sp_txt_EquipInfo, true,
            TreasureItemData, null, 20, true, tabEvolve);

        // Character treasures take their badge from the first ability entry; other treasures show
        // the configured event icon only when EventMark is nonzero, and both badges stay hidden
        // otherwise.
        if (TreasureData.InGameItemType == TomInGameObject.TYPE.CharacterTreasure) {
            sp_img_NoImPrinting2.sprite = sp_img_NoImPrinting.sprite = ItemTableMgr.instance.GetRunnerTreasureCharIcon(
                    TreasureData.ListItemAbility[0].Ability);
            sp_img_NoImPrinting.gameObject.SetActive(true);
            sp_img_NoImPrinting2.gameObject.SetActive(true);
        } else {
            sp_img_NoImPrinting.gameObject.SetActive(false);
            sp_img_NoImPrinting2.gameObject.SetActive(false);

            if (TreasureData.EventMark != 0) {
                Sprite EventIcon = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("TreasureEventIconImage"));
                sp_img_NoImPrinting.sprite = EventIcon;
                sp_img_NoImPrinting2.sprite = EventIcon;
                sp_img_NoImPrinting.gameObject.SetActive(true);
                sp_img_NoImPrinting2.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns early when the UI references are not bound yet; otherwise disables both price
    /// buttons, shows the empty summary, sets both prices to "0" and drops the selection.
    /// </summary>
    private void ClearUI() {
        if (sp_btn_CoinBtn == null)
            return;

        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = false;

        sp_obj_SelectBG.SetActive(false);

        sp_obj_NowSelectBg.SetActive(false);
        sp_obj_NowSelectEmptyBg.SetActive(true);

        sp_txt_CoinBtnDigit.text = "0";
        sp_txt_CashBtnDigit.text = "0";

        TreasureItemData = null;
    }

    /// <summary>
    /// Scans the enhance table for the first row whose level exceeds the configured
    /// MaxTreasureEnhanceStep and whose type is Treasure, shows its prices with thousands
    /// separators (12500 becomes "12,500") and caches them. Rows are considered only when the user
    /// still owns this UID; the requirement slots are refreshed in either case.
    /// </summary>
    private void IsEnhanceCheck() {
        if (TreasureItemData == null)
            return;

        var TreasureData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);
        var EnhanceValue = TreasureData.ListWhatNeedToEnhance;
        var userTreasureData = PlayerData.instance.GetUserTreasureInfo(TreasureItemData.UID);

        foreach (var item in EnhanceValue) {
            if (userTreasureData != null) {
                if (item.EnhanceLevel > ConfigTableMgr.instance.GetConfigData("MaxTreasureEnhanceStep") &&
                        item.ItemType == ItemInfo_ItemType.Treasure) {
                    sp_txt_CoinBtnDigit.text = string.Format("{0:#,##0}", item.CoinPrices);
                    sp_txt_CashBtnDigit.text = string.Format("{0:#,##0}", item.CashPrices);

                    CashPrice = item.CashPrices;
                    CoinPrice = item.CoinPrices;

                    break;
                }
            }
        }

        UpdateSubTresureForEvolve();
    }

    /// <summary>
    /// For each requirement i, draws slot i and checks ownership: a material needs an owned entry
    /// with Number at least ItemValue, any other type needs at least ItemValue list entries with
    /// the same ItemId. For example, needing 2 copies while owning 1 shows the overlay and disables
    /// both price buttons.
    /// </summary>
    private void UpdateSubTresureForEvolve() {
        var TreasureData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);
        var EvolveValue = TreasureData.ListWhatNeedToEvolve_Coin;
        var userTreasureData = PlayerData.instance.GetUserTreasureList();
        var userMaterialData = PlayerData.instance.GetUserMaterialList();

        bool IsCanEvolve = true;

        for (int i = 0; i < EvolveValue.Count; i++) {
            var treasureSubData = ItemTableMgr.instance.GetItemData(EvolveValue[i].SourceItemId);

            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(treasureSubData.Grade, m_SlotFrameList[i], null,
                treasureSubData.ItemId);
            m_SlotIconList[i].sprite = DataMgr.instance.GetSprite(treasureSubData.Icon);

            if (treasureSubData.ItemType == ItemInfo_ItemType.Material) {
                if (userMaterialData.Count != 0 &&
                        userMaterialData.Find((item) => {
                return item.ItemId == treasureSubData.ItemId;
                }) != null &&
                        userMaterialData.Find((item) => {
                return item.ItemId == treasureSubData.ItemId;
                }).Number >= EvolveValue[i].ItemValue) {
                    m_SlotNotHave[i].SetActive(false);
                } else {
                    m_SlotNotHave[i].SetActive(true);
                    IsCanEvolve = false;
                }

                if (m_MaterialInfo.Count <= i)
                    m_MaterialInfo.Add(EvolveValue[i]);
                else
                    m_MaterialInfo[i] = EvolveValue[i];

                m_SlotList[i].SetActive(true);
            } else {
                // Copies are counted as separate list entries with matching ItemId, not by a
                // quantity field.
                if (userTreasureData.Count != 0 &&
                        userTreasureData.FindAll((item) => {
                return item.ItemId == treasureSubData.ItemId;
                }).Count >= EvolveValue[i].ItemValue) {
                    m_SlotNotHave[i].SetActive(false);
                } else {
                    m_SlotNotHave[i].SetActive(true);
                    IsCanEvolve = false;
                }

                if (m_MaterialInfo.Count <= i)
                    m_MaterialInfo.Add(EvolveValue[i]);
                else
                    m_MaterialInfo[i] = EvolveValue[i];

                m_SlotList[i].SetActive(true);
            }
        }

        // A single shortfall in any slot is enough to disable both buttons.
        sp_btn_CoinBtn.interactable = IsCanEvolve;
        sp_btn_CashBtn.interactable = IsCanEvolve;

        // Hides slots past the requirement count; with one requirement, slots 2 and 3 are hidden.
        for (int i = EvolveValue.Count; i < m_SlotList.Count; i++) {
            m_SlotList[i].SetActive(false);
        }
    }

    /// <summary>
    /// Same slot refresh as UpdateSubTresureForEvolve, except that every requirement is checked
    /// against the material list by Number.
    /// </summary>
    private void UpdateMaterials() {
        var TreasureData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId);
        var EvolveValue = TreasureData.ListWhatNeedToEvolve_Coin;
        var userMaterialData = PlayerData.instance.GetUserMaterialList();
        bool IsCanEvolve = true;

        for (int i = 0; i < EvolveValue.Count; i++) {
            var treasureMaterialData = ItemTableMgr.instance.GetItemData(EvolveValue[i].SourceItemId);

            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(treasureMaterialData.Grade, m_SlotFrameList[i], null,
                treasureMaterialData.ItemId);
            m_SlotIconList[i].sprite = DataMgr.instance.GetSprite(treasureMaterialData.Icon);

            if (userMaterialData.Count != 0 &&
                    userMaterialData.Find((item) => {
                return item.ItemId == treasureMaterialData.ItemId;
            }) != null &&
                    userMaterialData.Find((item) => {
                return item.ItemId == treasureMaterialData.ItemId;
            }).Number >= EvolveValue[i].ItemValue) {
                m_SlotNotHave[i].SetActive(false);
            } else {
                m_SlotNotHave[i].SetActive(true);
                IsCanEvolve = false;
            }

            if (m_MaterialInfo.Count <= i)
                m_MaterialInfo.Add(EvolveValue[i]);
            else
                m_MaterialInfo[i] = EvolveValue[i];

            m_SlotList[i].SetActive(true);
        }

        sp_btn_CoinBtn.interactable = IsCanEvolve;
        sp_btn_CashBtn.interactable = IsCanEvolve;

        for (int i = EvolveValue.Count; i < m_SlotList.Count; i++) {
            m_SlotList[i].SetActive(false);
        }
    }

    private void ScrollItemClear() {

    }

    /// <summary>
    /// Disables both buttons first so a second click cannot submit while this runs; they come back
    /// through the shop prompt callback or after the evolve effect.
    /// </summary>
    private void GetAbleEvolve(bool IsCashBtn) {
        ItemInfo_ItemType price_type;

        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = false;
        int requestPrice = 0;
        long userPrice = 0;

        string shop = string.Empty;

        if (IsCashBtn) {
            price_type = ItemInfo_ItemType.Cash;
            requestPrice = CashPrice;
            userPrice = PlayerData.instance.Cash;
            shop = "Diamond";
        } else {
            price_type = ItemInfo_ItemType.Coin;
            requestPrice = CoinPrice;
            userPrice = PlayerData.instance.Coin;
            shop = "Gold";
        }

        // When the chosen currency is short, asks through a two-button popup naming the currency
        // item; "Yes" closes every popup and opens the shop on the "Diamond" or "Gold" tab.
        if (requestPrice > userPrice) {
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025,
            ItemTableMgr.instance.GetItemData((int)price_type + 1).Name)), str => {
                sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = true;

                if (str == "Yes") {
                    StageMgr.instance.CloseAllPopup();
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", shop), str2 => { });
                }
            });
        } else {
            // On success, logs the analytics event and collects the distinct item types of the
            // requirements. For example, two materials and one treasure give {Material, Treasure},
            // so the chain calls GetMaterialList and then GetTreasureList.
            PlayerDataMgr.instance.EvoloveTreasure(TreasureItemData.UID, (int)price_type, requestPrice, (p, success) => {
                if (success) {
                    string UseType = string.Empty;

                    if (price_type == ItemInfo_ItemType.Coin)
                        UseType = "Coin";
                    else if (price_type == ItemInfo_ItemType.Cash)
                        UseType = "Cash";

                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Treasure, "Evolve", UseType, TreasureItemData.ItemId);

                    var SubItemData = ItemTableMgr.instance.GetItemData(TreasureItemData.ItemId).ListWhatNeedToEvolve_Coin;
                    var SourceItemType = new List<ItemInfo_ItemType>();

                    for (int i = 0; i < SubItemData.Count; i++) {
                        if (!SourceItemType.Contains(ItemTableMgr.instance.GetItemData(SubItemData[i].SourceItemId).ItemType))
                            SourceItemType.Add(ItemTableMgr.instance.GetItemData(SubItemData[i].SourceItemId).ItemType);
                    }

                    // Reset so handlers from an earlier evolve do not pile up in the chain.
                    _mainReceive = null;

                    for (int i = 0; i < SourceItemType.Count; i++) {
                        switch (SourceItemType[i]) {
                            case ItemInfo_ItemType.Treasure: _mainReceive += PlayerDataMgr.instance.GetTreasureList; break;
                            case ItemInfo_ItemType.Material: _mainReceive += PlayerDataMgr.instance.GetMaterialList; break;
                            case ItemInfo_ItemType.Character: _mainReceive += PlayerDataMgr.instance.GetCharacterList; break;
                            case ItemInfo_ItemType.ConsumableItem:
                            case ItemInfo_ItemType.ExpPotion:
                                _mainReceive += PlayerDataMgr.instance.GetConsumableItemList; break;
                        }
                    }

                    // Re-reads the selection by UID from the user's treasure list so
                    // OnEvolveEffect sees its current IsEvolve value.
                    TreasureItemData = PlayerData.instance.GetUserTreasureList().Find((items) => { return items.UID == TreasureItemData.UID; });

                    UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EvolveCount_Treasures, 1,
                        TreasureItemData.ItemId, string.Empty, false);

                    // The effect, and therefore enabling the buttons again, runs once, after an
                    // inventory refresh succeeds.
                    if (_mainReceive != null) {
                        // Each chained refresh calls this callback; the animation flag is set
                        // before the coroutine starts, so only the first successful refresh passes
                        // the check.
                        _mainReceive((p2, success2) => {
                            if (success2 && !PlayerData.instance.IsAnimationing()) {
                                PlayerData.instance.ActiveAnimation(true);
                                SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasureEnhance");
                                StartCoroutine(OnEvolveEffect());
                            }
                        });
                    }
                }
            });
        }
    }

    /// <summary>
    /// Shows the effect for 3 seconds and then re-enables the buttons. IsEvolve equal to 1 opens
    /// the success popup and clears the selection; otherwise the requirements are rechecked and the
    /// fail popup opens. One second later the effect hides and the animation flag clears, which
    /// allows closing again.
    /// </summary>
    private IEnumerator OnEvolveEffect() {
        EvolveEffect.SetActive(true);

        yield return new WaitForSeconds(3f);

        sp_btn_CoinBtn.interactable = sp_btn_CashBtn.interactable = true;

        if (TreasureItemData.IsEvolve == 1) {
            StageMgr.instance.OpenPopup("StagePopupEvolveSuccess", UTIL.Hash("Type", TreasureItemData), str => { });
            ClearUI();
        } else {
            IsEnhanceCheck();
            StageMgr.instance.OpenPopup("StagePopupEvolveFail", null, str => { });
        }

        yield return new WaitForSeconds(1f);

        EvolveEffect.SetActive(false);
        PlayerData.instance.ActiveAnimation(false);
    }

    /// <summary>
    /// Sets every static label from localized message ids; runs once from init.
    /// </summary>
    private void LocalInit() {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10355);

        sp_txt_Emptytitle.text = LocalizationMgr.GetMessage(10300);
        sp_txt_EmptySelecttitle.text = LocalizationMgr.GetMessage(10357);
        sp_txt_EmptyIngredients.text = LocalizationMgr.GetMessage(10356);

        sp_txt_SelectTitle.text = LocalizationMgr.GetMessage(10300);
        sp_txt_SelectIngredients.text = LocalizationMgr.GetMessage(10356);

        sp_txt_EmptyInfo.text = LocalizationMgr.GetMessage(10358);

        sp_txt_EquipTitle.text = LocalizationMgr.GetMessage(10336);
        sp_txt_SuccessInfo.text = LocalizationMgr.GetMessage(10359);

        sp_txt_CoinBtnTitle.text = LocalizationMgr.GetMessage(10363);
        sp_txt_CashBtnTitle.text = LocalizationMgr.GetMessage(10364);

        sp_txt_CoinBtnInfo.text = LocalizationMgr.GetMessage(10361);
        sp_txt_CashBtnInfo.text = LocalizationMgr.GetMessage(10362);

        sp_txt_NomalSuccessInfo.text = LocalizationMgr.GetMessage(10360);
    }

    /// <summary>
    /// Clears on disable so the next open starts with nothing selected.
    /// </summary>
    private void OnDisable() {
        ClearUI();
    }

    /// <summary>
    /// Unregisters under stageName, logging when it differs from the object name, then unsubscribes
    /// so later selecttreasure calls do not reach this destroyed instance.
    /// </summary>
    private void OnDestroy() {
        if (StageMgr.instance != null) {
            if (stageName != gameObject.name) {
                CLog.Log("stageName is not equal to gameObject.name");
                StageMgr.instance.UnRegStage(stageName);
            } else {
                StageMgr.instance.UnRegStage(gameObject.name);
            }
        }

        selecttreasure -= IsSelectTreasure;
        selecttreasure = null;
    }
}
