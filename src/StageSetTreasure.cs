/*
 * Runs a Unity popup where the player equips treasures into six slots, browses and sorts a
 * treasure inventory, buys slot unlocks and extracts several treasures at once. Slots 1 to 3 form
 * the base tab and slots 4 to 6 the runner tab, and m_treasureType tracks which tab is showing.
 * InvenInit sorts the player's treasure list and fills a pool of ListItemTreasure cells, while
 * SlotInit draws each slot as locked, empty or holding a treasure. Equipping pairs the selected
 * inventory cell (SelectTreasure) with a slot number in EquipSlot, which calls PlayerDataMgr and
 * then re-runs InvenInit and SlotInit on success. The click handlers share the selection, the
 * active tab and the equip and multi-extract modes, so each one resets the parts of that state it
 * changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class StageSetTreasure : ElsarixFramework.Stage
{
    /// <summary>
    /// Set in init so other code can reach the live popup; each call to init overwrites it.
    /// </summary>
    public static StageSetTreasure instance;

    public Dropdown sp_Drd_DropDown { get; set; }
    public Text sp_txt_DropLabel { get; set; }
    public Button sp_btn_Book { get; set; }
    public Button sp_btn_InvenExpand { get; set; }
    public Text sp_txt_TreasurebookTitle { get; set; }
    public Text sp_txt_MultiExtract { get; set; }
    public GameObject sp_obj_EquipSlotBlackBg { get; set; }
    public GameObject sp_obj_EquipSlotBlackBg2 { get; set; }

    /// <summary>
    /// Each slot has a treasure panel and an empty panel, and SlotSet keeps at most one of them
    /// visible; only the lock panels of slots 1 to 3 are collected into m_LockSlot.
    /// </summary>
    public GameObject sp_obj_TreasureSlot1 { get; set; }
    public GameObject sp_obj_LockSlot1 { get; set; }
    public GameObject sp_obj_EmptySlot1 { get; set; }
    public GameObject sp_obj_EvolveMark1 { get; set; }

    public GameObject sp_obj_TreasureSlot2 { get; set; }
    public GameObject sp_obj_LockSlot2 { get; set; }
    public GameObject sp_obj_EmptySlot2 { get; set; }
    public GameObject sp_obj_EvolveMark2 { get; set; }

    public GameObject sp_obj_TreasureSlot3 { get; set; }
    public GameObject sp_obj_LockSlot3 { get; set; }
    public GameObject sp_obj_EmptySlot3 { get; set; }
    public GameObject sp_obj_EvolveMark3 { get; set; }



    /// <summary>
    /// Per-slot widgets: TreasureIconSetSlot fills the frame, icon, name, enhance count and ability
    /// text, and LockSlotSet fills the level, cost and currency image of a locked slot.
    /// </summary>
    public Image sp_img_SlotFrame1 { get; set; }
    public Image sp_img_SlotTreasureIcon1 { get; set; }
    public Text sp_txt_SlotTeasureName1 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount1 { get; set; }
    public Text sp_txt_SlotTreasureInfo1 { get; set; }
    public Text sp_txt_SlotChangeTitle1 { get; set; }
    public GameObject sp_obj_SlotChageBtn1 { get; set; }

    public Text sp_txt_ReachLockTitle1 { get; set; }
    public Text sp_txt_LockLevel1 { get; set; }
    public Text sp_txt_LockCashCost1 { get; set; }
    public Image sp_img_LockCashImage1 { get; set; }

    public Text sp_txt_EmptyTitle1 { get; set; }
    public Text sp_txt_EmptyInfoTitle1 { get; set; }

    public Image sp_img_SlotFrame2 { get; set; }
    public Image sp_img_SlotTreasureIcon2 { get; set; }
    public Text sp_txt_SlotTeasureName2 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount2 { get; set; }
    public Text sp_txt_SlotTreasureInfo2 { get; set; }
    public Text sp_txt_SlotChangeTitle2 { get; set; }
    public GameObject sp_obj_SlotChageBtn2 { get; set; }

    public Text sp_txt_ReachLockTitle2 { get; set; }
    public Text sp_txt_LockLevel2 { get; set; }
    public Text sp_txt_LockCashCost2 { get; set; }
    public Image sp_img_LockCashImage2 { get; set; }

    public Text sp_txt_EmptyTitle2 { get; set; }
    public Text sp_txt_EmptyInfoTitle2 { get; set; }

    public Image sp_img_SlotFrame3 { get; set; }
    public Image sp_img_SlotTreasureIcon3 { get; set; }
    public Text sp_txt_SlotTeasureName3 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount3 { get; set; }
    public Text sp_txt_SlotTreasureInfo3 { get; set; }
    public Text sp_txt_SlotChangeTitle3 { get; set; }
    public GameObject sp_obj_SlotChageBtn3 { get; set; }

    public Text sp_txt_ReachLockTitle3 { get; set; }
    public Text sp_txt_LockLevel3 { get; set; }
    public Text sp_txt_LockCashCost3 { get; set; }
    public Image sp_img_LockCashImage3 { get; set; }

    public Text sp_txt_EmptyTitle3 { get; set; }
    public Text sp_txt_EmptyInfoTitle3 { get; set; }

    /// <summary>
    /// Selection arrows shown by EquipTreasure; while a slot's arrow is active, a click on that
    /// slot equips the selected treasure instead of opening the selection overlay.
    /// </summary>
    public GameObject sp_obj_SelectArrow1 { get; set; }
    public GameObject sp_obj_SelectArrow2 { get; set; }
    public GameObject sp_obj_SelectArrow3 { get; set; }

    public Text sp_txt_UpgradeBtnTitle { get; set; }
    public Text sp_txt_EvolveBtnTitle { get; set; }
    public Button sp_btn_SlotOpenBtn { get; set; }

    public Text sp_txt_TreasureListTitle { get; set; }
    public Text sp_txt_OwnedTitle { get; set; }
    public Text sp_txt_OwndesCount { get; set; }
    public GameObject sp_obj_InvenHolder { get; set; }

    public GameObject sp_obj_SelectBG { get; set; }
    public Text sp_txt_SelectInfoText { get; set; }


    public GameObject sp_obj_EquipEffect01 { get; set; }
    public GameObject sp_obj_EquipEffect02 { get; set; }
    public GameObject sp_obj_EquipEffect03 { get; set; }

    /// <summary>
    /// Widgets of the bulk-extract panel, filled by MultiTreasureInit and reset by ClearMutiUI.
    /// </summary>
    public GameObject sp_obj_MultiExtact { get; set; }
    public Image sp_img_MultiFrame { get; set; }
    public Image sp_img_MultiIcon { get; set; }
    public Text sp_txt_MultiName { get; set; }
    public Text sp_txt_MultiEffect { get; set; }
    public Text sp_txt_MultiInfo { get; set; }
    public Text sp_txt_MultiSelectedInfo { get; set; }
    public Text sp_txt_MultiCost { get; set; }
    public Text sp_txt_MultiBtnTitle { get; set; }
    public Button sp_btn_Extract { get; set; }

    public GameObject sp_obj_EvolveMarkMulti { get; set; }
    public GameObject sp_obj_SelectBGClose { get; set; }
    public Image sp_img_extractRunnerIcon { get; set; }

    /// <summary>
    /// Runner-tab objects; SetTreasureType shows the runner slot group and swaps which of the two
    /// tab buttons is visible.
    /// </summary>
    public GameObject sp_obj_Treasureslots_Runner { get; set; }
    public GameObject sp_obj_btnRunnerTreasure { get; set; }
    public GameObject sp_obj_btnBaseTreasure { get; set; }

    public GameObject sp_obj_TreasureSlot4 { get; set; }
    public GameObject sp_obj_LockSlot4 { get; set; }
    public GameObject sp_obj_EmptySlot4 { get; set; }
    public GameObject sp_obj_EvolveMark4 { get; set; }

    public GameObject sp_obj_TreasureSlot5 { get; set; }
    public GameObject sp_obj_LockSlot5 { get; set; }
    public GameObject sp_obj_EmptySlot5 { get; set; }
    public GameObject sp_obj_EvolveMark5 { get; set; }

    public GameObject sp_obj_TreasureSlot6 { get; set; }
    public GameObject sp_obj_LockSlot6 { get; set; }
    public GameObject sp_obj_EmptySlot6 { get; set; }
    public GameObject sp_obj_EvolveMark6 { get; set; }

    public GameObject sp_obj_EquipEffect04 { get; set; }
    public GameObject sp_obj_EquipEffect05 { get; set; }
    public GameObject sp_obj_EquipEffect06 { get; set; }

    public Image sp_img_SlotFrame4 { get; set; }
    public Image sp_img_SlotTreasureIcon4 { get; set; }
    public Text sp_txt_SlotTeasureName4 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount4 { get; set; }
    public Text sp_txt_SlotTreasureInfo4 { get; set; }
    public Text sp_txt_SlotChangeTitle4 { get; set; }
    public GameObject sp_obj_SlotChageBtn4 { get; set; }
    public Text sp_txt_ReachLockTitle4 { get; set; }
    public Text sp_txt_EmptyTitle4 { get; set; }
    public Text sp_txt_EmptyInfoTitle4 { get; set; }

    public Image sp_img_SlotFrame5 { get; set; }
    public Image sp_img_SlotTreasureIcon5 { get; set; }
    public Text sp_txt_SlotTeasureName5 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount5 { get; set; }
    public Text sp_txt_SlotTreasureInfo5 { get; set; }
    public Text sp_txt_SlotChangeTitle5 { get; set; }
    public GameObject sp_obj_SlotChageBtn5 { get; set; }
    public Text sp_txt_ReachLockTitle5 { get; set; }
    public Text sp_txt_EmptyTitle5 { get; set; }
    public Text sp_txt_EmptyInfoTitle5 { get; set; }

    public Image sp_img_SlotFrame6 { get; set; }
    public Image sp_img_SlotTreasureIcon6 { get; set; }
    public Text sp_txt_SlotTeasureName6 { get; set; }
    public Text sp_txt_SlotTreasureUpgradeCount6 { get; set; }
    public Text sp_txt_SlotTreasureInfo6 { get; set; }
    public Text sp_txt_SlotChangeTitle6 { get; set; }
    public GameObject sp_obj_SlotChageBtn6 { get; set; }
    public Text sp_txt_ReachLockTitle6 { get; set; }
    public Text sp_txt_EmptyTitle6 { get; set; }
    public Text sp_txt_EmptyInfoTitle6 { get; set; }

    public GameObject sp_obj_SelectArrow4 { get; set; }
    public GameObject sp_obj_SelectArrow5 { get; set; }
    public GameObject sp_obj_SelectArrow6 { get; set; }


    /// <summary>
    /// Overlay that covers the runner tab while the runner slots are not purchased; clicking it
    /// starts the purchase flow in OnBtnClickEvent.
    /// </summary>
    public GameObject sp_obj_Image_lockBG { get; set; }
    public Image sp_img_runnerSlotLock { get; set; }
    public Text sp_txt_runnerSlotPrice { get; set; }

    /// <summary>
    /// Overlay image per slot: base slots use it for the event mark sprite, runner slots for the
    /// runner character icon.
    /// </summary>
    public Image sp_img_NoImPrinting1 { get; set; }
    public Image sp_img_NoImPrinting2 { get; set; }
    public Image sp_img_NoImPrinting3 { get; set; }
    public Image sp_img_NoImPrinting4 { get; set; }
    public Image sp_img_NoImPrinting5 { get; set; }
    public Image sp_img_NoImPrinting6 { get; set; }

    /// <summary>
    /// Lists indexed by slot number minus one and filled in SlotListSet; m_LockSlot has three
    /// entries while the others have six, so every lock lookup must keep the index below 3.
    /// </summary>
    private List<GameObject> m_EmptySlot = new List<GameObject>();
    private List<GameObject> m_LockSlot = new List<GameObject>();
    private List<GameObject> m_TreasureSlot = new List<GameObject>();

    /// <summary>
    /// Equip effects shown for one second after a successful equip; the index is the slot number
    /// minus one.
    /// </summary>
    private List<GameObject> m_EquipEffect = new List<GameObject>();

    /// <summary>
    /// Pool of inventory cells that InvenInit only grows; surplus cells are cleared rather than
    /// removed, so the pool's size can exceed the visible item count.
    /// </summary>
    private ListItemManager<ListItemTreasure> m_InvenList = new ListItemManager<ListItemTreasure>();

    /// <summary>
    /// UID of the last selected treasure, -1 when nothing has been selected; InvenInit compares
    /// each rebuilt cell's UID against it to restore the highlight.
    /// </summary>
    private long SelectUID = -1;
    public ListItemTreasure SelectTreasure;
    /// <summary>
    /// Slot number 1 to 6 picked with a slot button before a treasure is chosen, or -1 when no slot
    /// choice is pending.
    /// </summary>
    public int SelectSlotTreasure = -1;
    /// <summary>
    /// List returned by GetUserTreasureList; InvenSorting sorts whatever list that call returned
    /// before the grid is filled from it.
    /// </summary>
    private List<PlayerData.UserTreasureItem> UserItemList;
    /// <summary>
    /// False until the first InvenInit, which always sorts by grade descending whatever Sorting
    /// holds.
    /// </summary>
    private bool FirstSet = false;
    /// <summary>
    /// Set by EquipTreasure and cleared by ClearSelectSlotUI; while it is set, OpenSlot and putOn
    /// return without doing anything.
    /// </summary>
    private bool IsTreasureEquip = false;

    /// <summary>
    /// Dropdown index chosen by the player; InvenSorting maps it onto DropDownType.
    /// </summary>
    private int Sorting = 0;

    public PlayerData.UserTreasureItem SelectTreasureInfo;

    /// <summary>
    /// Flag exposed through GetEquipTreasureState and SetEquipTreasureState; EquipTreasure sets it
    /// to its argument, and the popup resets it to false on open and after drawing each slot
    /// treasure.
    /// </summary>
    private bool EquipTreasureState = false;


    /// <summary>
    /// Values must equal the dropdown option indices, because OnDropdownValueChanged stores the raw
    /// index and InvenSorting compares it against these values.
    /// </summary>
    private enum DropDownType
    {
        RARITY_UP   = 0,
        RARITY_DOWN = 1,
        EVOLVE_UP   = 2,
        EVOLVE_DOWN = 3,
    }

    /// <summary>
    /// Tab currently shown: Base covers slots 1 to 3 and Runner covers slots 4 to 6; arrow clicks
    /// and EquipTreasure both depend on it.
    /// </summary>
    private enum TreasureType
    {
        Base    = 0,
        Runner  = 1,

        End     = 2,
    }

    private TreasureType m_treasureType = TreasureType.Base;
    /// <summary>
    /// Count shown as the extraction cost and inside the result message; ClearMutiUI resets it to
    /// 0.
    /// </summary>
    public int m_MultiExtractItemNumber = 0;
    /// <summary>
    /// Inventory cells marked for bulk extraction; GetMultiExtractList turns them into the request
    /// list, and ClearMutiUI unchecks each one and empties the list.
    /// </summary>
    public List<ListItemTreasure> m_ExtractTreasure = new List<ListItemTreasure>();

    /// <summary>
    /// Builds the slot lists first, because every later method indexes them, then writes the
    /// localized labels and starts on the base tab.
    /// </summary>
    public override void init()
    {
        instance = this;
        SlotListSet();
        LocalInit();
        m_treasureType = TreasureType.Base;

        //runner
        sp_img_runnerSlotLock.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ItemTableMgr.instance.GetItemData(ConfigTableMgr.instance.GetConfigData("RunnerTreasureSlotPriceType")).Icon);
        // The runner-slot lock shows the icon of the item whose id is the configured price type,
        // next to the configured price, so the label follows the same config keys as the purchase
        // code.
        sp_txt_runnerSlotPrice.text = ConfigTableMgr.instance.GetConfigData("RunnerTreasureSlotPrice").ToString();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Registers closePopup as the lobby's close handler so closing from the lobby runs the
        // same cleanup as this popup's own close path.
        StageLobby.instance.BottomLobbyIcon(name, true);
        StageLobby.m_CloseLobbyPopup = this.closePopup;
        // The inventory is filled before the slots, and SlotInit then clears any selection;
        // SaveTreaureCount records the owned count for comparison elsewhere.
        InvenInit();
        SlotInit();
        SaveTreaureCount();

		ElsarixFramework.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);

        // The runner lock overlay is shown only while m_RunnerTreasureSlotOpened is 0; any other
        // value counts as purchased.
        if(ElsarixFramework.MonoSingleton<PlayerData>.instance.m_RunnerTreasureSlotOpened == 0)
        {
            //runner
            sp_obj_Image_lockBG.SetActive(true);
        }
        else
            sp_obj_Image_lockBG.SetActive(false);

        // Every open starts outside equip-arrow mode, whatever state the popup was in when it last
        // closed.
        SetEquipTreasureState(false);

        // hash is null when the popup opens without arguments; only an "Open" entry equal to
        // "InvenExpand" has an effect, and it opens the inventory expansion popup on top of this
        // one.
        if (hash != null)
        {
            if (hash.ContainsKey("Open") && string.Compare(hash["Open"].ToString(), "InvenExpand") == 0)
            {
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageTreasureExtendInven", ElsarixFramework.UTIL.Hash("Wait", null), delegate (string str) { }, false);
            }
        }
    }

    /// <summary>
    /// Routes clicks by the clicked GameObject's name, so each case string must match an object
    /// name in the popup's hierarchy or that button does nothing.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // Close path: closes the popup, reports "No" to the opener's callback and clears the
            // lobby's close handler so it no longer points at this popup.
            case "sp_btn_Close":
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CloseCurPopup(true, true);
                OngoingGameDataMgr.instance.InGameResult = false;
                if (PopupCallback != null) PopupCallback("No");
                StageLobby.m_CloseLobbyPopup = null;
				StageLobby.instance.BottomLobbyIcon(name, false);
                break;
            // Cancels a pending slot choice: hides the dark background and overlay and forgets the
            // chosen slot.
            case "sp_obj_SelectBGClose":
                sp_obj_EquipSlotBlackBg2.SetActive(false);
                SelectTreasureJakeBG_Active(false, false);
                SelectSlotTreasure = -1;
                break;
            // Leaves bulk-extract mode and restores the book and expand buttons that were disabled
            // on entry; ClearMutiUI unmarks the cells and restores the selection highlight.
            case "MultiExtractClose":
                {
                        sp_obj_MultiExtact.SetActive(false);
                        SelectTreasureJakeBG_Active(false, false);

                        sp_btn_Book.interactable = true;
                        sp_btn_InvenExpand.interactable = true;

                        ClearMutiUI();
                }
                break;
            // Each put-off button looks up the treasure whose EquipedSlotNumber matches the
            // button's slot and hands it to putOn, which unequips it; when the slot is empty the
            // lookup finds nothing and the click is ignored.
            case "Button_TreasurePutOff1":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 1; });
                if (i != null) putOn(i);
            }
                break;
            case "Button_TreasurePutOff2":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 2; });
                if (i != null) putOn(i);
            }
                break;
            case "Button_TreasurePutOff3":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 3; });
                if (i != null) putOn(i);
            }
                break;
        
            case "Button_TreasurePutOff4":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 4; });
                if (i != null) putOn(i);
            }
                break;
            case "Button_TreasurePutOff5":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 5; });
                if (i != null) putOn(i);
            }
                break;
            case "Button_TreasurePutOff6":
            {
                PlayerData.UserTreasureItem i = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == 6; });
                if (i != null) putOn(i);
            }
                break;

            // Both cash buttons and the slot open button share OpenSlot, which works out the next
            // slot's price and currency.
            case "Button_Cash1":
                OpenSlot();
                break;

            case "Button_Cash2":
                OpenSlot();
                break;

            case "sp_btn_SlotOpenBtn":
                OpenSlot();
                break;

            // The first click on a slot (no arrow shown) opens the selection overlay and records
            // the slot in SelectSlotTreasure for the next treasure pick; once EquipTreasure has
            // shown arrows, the same click equips directly. Example: after a treasure is chosen
            // and arrows appear, clicking Image_Empty2 calls EquipSlot(2).
            case "sp_obj_SlotChageBtn1": // slot 1
            case "Image_Empty1":
                if (!sp_obj_SelectArrow1.activeSelf)
                {
                    sp_obj_EquipSlotBlackBg2.SetActive(true);
                    SelectTreasureJakeBG_Active(true, false);
                    SelectSlotTreasure = 1;
                }
                else
                    EquipSlot(1);
                break;
            case "sp_obj_SlotChageBtn2": // slot 2
            case "Image_Empty2":
                if (!sp_obj_SelectArrow2.activeSelf)
                {
                    sp_obj_EquipSlotBlackBg2.SetActive(true);
                    SelectTreasureJakeBG_Active(true, false);
                    SelectSlotTreasure = 2;
                }
                else
                    EquipSlot(2);
                break;
            case "sp_obj_SlotChageBtn3": // slot 3
            case "Image_Empty3":
                if (!sp_obj_SelectArrow3.activeSelf)
                {
                    sp_obj_EquipSlotBlackBg2.SetActive(true);
                    SelectTreasureJakeBG_Active(true, false);
                    SelectSlotTreasure = 3;
                }
                else
                    EquipSlot(3);
                break;

            // Runner slots 4 to 6 follow the same two-step rule as the base slots.
            case "sp_obj_SlotChageBtn4": // slot 4
            case "Image_Empty4":
                {
                    if (!sp_obj_SelectArrow4.activeSelf)
                    {
                        sp_obj_EquipSlotBlackBg2.SetActive(true);
                        SelectTreasureJakeBG_Active(true, false);
                        SelectSlotTreasure = 4;
                    }
                    else
                        EquipSlot(4);
                }
                break;
            case "sp_obj_SlotChageBtn5": // slot 5
            case "Image_Empty5":
                {
                    if (!sp_obj_SelectArrow5.activeSelf)
                    {
                        sp_obj_EquipSlotBlackBg2.SetActive(true);
                        SelectTreasureJakeBG_Active(true, false);
                        SelectSlotTreasure = 5;
                    }
                    else
                        EquipSlot(5);
                }
                break;
            case "sp_obj_SlotChageBtn6": // slot 6
            case "Image_Empty6":
                {
                    if (!sp_obj_SelectArrow6.activeSelf)
                    {
                        sp_obj_EquipSlotBlackBg2.SetActive(true);
                        SelectTreasureJakeBG_Active(true, false);
                        SelectSlotTreasure = 6;
                    }
                    else
                        EquipSlot(6);
                }
                break;
            // Upgrade, book, evolve and inventory-expand buttons each open another popup with no
            // arguments and ignore its result.
            case "Button_Upgrade":
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageEnhanceTreasure", null, delegate (string str) { }, false);
                break;
            case "sp_btn_Book":
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageSetTreasureBook", null, delegate (string str) { }, false);
                break;
            case "Button_Evolve":
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageEvolveTreasure", null, delegate (string str) { }, false);
                break;
            case "sp_btn_InvenExpand":
                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageTreasureExtendInven", null, delegate (string str) { }, false);
                break;
            case "Button_MultiExtract":
                {
                    // Entering bulk extract is skipped when the panel is already open, so repeated
                    // clicks do not reset the marked list.
                    if (!sp_obj_MultiExtact.activeSelf)
                    {
                        sp_btn_Book.interactable = false;
                        sp_btn_InvenExpand.interactable = false;

                        // The last pooled cell loses its expand function while extracting, and
                        // ClearMutiUI turns it back on.
                        m_InvenList.GetList()[m_InvenList.GetList().Count-1].SetExpandEnable(false);

                        m_ExtractTreasure.Clear();
                        sp_obj_MultiExtact.SetActive(true);
                        // The selection overlay is used in multi-extract mode only from
                        // Version_Client 3 onward.
                        if(GameDefine.Version_Client >= 3)
                            SelectTreasureJakeBG_Active(true, true);
                        // A treasure that was already selected becomes the first item in the
                        // extraction: it fills the detail panel, loses its selection highlight and
                        // is handed to its cell's ExtractTreasure.
                        if (SelectTreasure != null)
                        {
                            MultiTreasureInit(SelectTreasure.GetTreasureInfo());
                            SelectTreasure.IsSelect(false);
                            SelectTreasure.ExtractTreasure();
                        }
                        else
                            MultiTreasureInit(null);
                    }
                }
                break;

            // Arrow clicks count only when their tab is showing: arrows 1 to 3 on the base tab,
            // arrows 4 to 6 on the runner tab.
            case "sp_obj_SelectArrow1":
                if (m_treasureType == TreasureType.Base)
                    EquipSlot(1);
                break;
            case "sp_obj_SelectArrow2":
                if (m_treasureType == TreasureType.Base)
                    EquipSlot(2);
                break;
            case "sp_obj_SelectArrow3":
                if (m_treasureType == TreasureType.Base)
                    EquipSlot(3);
                break;
            case "sp_obj_SelectArrow4":
                if (m_treasureType == TreasureType.Runner)
                    EquipSlot(4);
                break;
            case "sp_obj_SelectArrow5":
                if (m_treasureType == TreasureType.Runner)
                    EquipSlot(5);
                break;
            case "sp_obj_SelectArrow6":
                if (m_treasureType == TreasureType.Runner)
                    EquipSlot(6);
                break;
            case "sp_btn_Extract":
                // Extraction always asks for confirmation first, in ExecutionExtract.
                ExecutionExtract();
                break;

            //runner버튼
            case "sp_obj_btnBaseTreasure":
                // Switching to the base tab only changes which objects are visible; it does not
                // redraw the slots or the inventory.
                SetTreasureType(TreasureType.Base);
                break;
            case "sp_obj_btnRunnerTreasure":
                SetTreasureType(TreasureType.Runner);
                // The runner tip is shown once: after the first showing the key holds 10000 and
                // later switches skip the popup, while a missing key reads as 0 and so shows it.
                if (PlayerPrefs.GetInt("RunnerTreasureTip") != 10000)
                {
                    ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageTreasureTipPopup", null, delegate (string str) { }, false);

                    PlayerPrefs.SetInt("RunnerTreasureTip", 10000);
                }
                    
                break;

            case "sp_obj_Image_lockBG":
                {
                    // Price and currency type of the runner slot come from config, and message
                    // 70019 shows the currency item's name and the price for confirmation.
                    int price = ConfigTableMgr.instance.GetConfigData("RunnerTreasureSlotPrice");
                    int type = ConfigTableMgr.instance.GetConfigData("RunnerTreasureSlotPriceType");
                    string str = LocalizationMgr.GetMessage(70019, ItemTableMgr.instance.GetItemData(type).Name, price);


                    ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup", ElsarixFramework.UTIL.Hash("Type", "TwoBtn", "Text", str), delegate (string obj)
                    {
                        if (obj == "Yes")
                        {
                            // Type 1 checks Coin and links the Gold shop, type 2 checks Cash and
                            // links the Diamond shop; any other type leaves money at 0 and shop
                            // empty, so the purchase goes ahead only when price is 0 or less and
                            // the shop link does nothing.
                            long money = 0;
                            string shop = string.Empty;

                            if (type == 1) // 골드
                            {
                                money = ElsarixFramework.MonoSingleton<PlayerData>.instance.Coin;
                                shop = "Gold";
                            }
                            else if (type == 2)
                            {
                                money = ElsarixFramework.MonoSingleton<PlayerData>.instance.Cash;
                                shop = "Diamond";
                            }

                            // Example: with price 500 and a balance of 300, the not-enough popup
                            // opens; choosing Yes there closes all popups and opens the shop on
                            // the matching tab.
                            if (money >= price)
                            {
                                ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.BuyRunnerTreasureSlot((TangentFramework.HttpNetwork.Packet p, bool success) =>
                                {
                                    if(success)
                                    {
                                        // 러너 슬롯 활성화
                                        SetTreasureType(TreasureType.Runner);
                                        // After a successful purchase the runner tab is shown and
                                        // unlocked right away, and the tip popup follows the same
                                        // show-once rule as the tab button.
                                        sp_obj_Image_lockBG.SetActive(false);
                                        if (PlayerPrefs.GetInt("RunnerTreasureTip") != 10000)
                                        {
                                            ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageTreasureTipPopup", null, delegate (string str2) { }, false);

                                            PlayerPrefs.SetInt("RunnerTreasureTip", 10000);
                                        }
                                    }
                                });
                            }
                            else
                            {
                                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup", ElsarixFramework.UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, ItemTableMgr.instance.GetItemData(type).Name)), delegate (string obj2)
                                {
                                    if (shop != string.Empty && obj2 == "Yes")
                                    {
                                        // 상점 열기
                                        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CloseAllPopup(true);
                                        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageShop", ElsarixFramework.UTIL.Hash("Type", shop), delegate (string str3) { }, false);
                                    }
                                }, false);
                            }
                        }
                    }, false);

                    
                }
                break;
        }
	}

    public override void closePopup()
    {
        // Resets bulk-extract mode and restores the book and expand buttons before closing, so
        // reopening starts outside that mode; the callback also receives "No".
        base.closePopup();

        sp_obj_MultiExtact.SetActive(false);
        SelectTreasureJakeBG_Active(false, false);

        sp_btn_Book.interactable = true;
        sp_btn_InvenExpand.interactable = true;

        ClearMutiUI();

        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CloseCurPopup(true, true);
        OngoingGameDataMgr.instance.InGameResult = false;
        if (PopupCallback != null) PopupCallback("No");
        StageLobby.instance.BottomLobbyIcon(name, false);
    }

    private void SelectTreasureJakeBG_Active(bool IsOn, bool isMultyExtrect)
    {
        // The multi-extract message is used only from Version_Client 3 onward; earlier versions
        // keep whatever text was there before.
        if (isMultyExtrect)
        {
            if(GameDefine.Version_Client >= 3)
                sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(10389);
        }
        else
            sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(10341);

        // The overlay and its close button exist only from Version_Client 3 onward; in
        // multi-extract mode the close button is hidden, so that mode is left only through
        // MultiExtractClose.
        if(GameDefine.Version_Client >= 3)
        {
            sp_obj_SelectBG.SetActive(IsOn);
            sp_obj_SelectBGClose.SetActive(!isMultyExtrect);
        }
    }

    private void ExecutionExtract()
    {
        // Asks for confirmation, then builds the request from the marked cells at the moment Yes
        // is pressed.
        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup",
        ElsarixFramework.UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50061)), delegate (string obj) {
            if (obj == "Yes")
            {
                List<PlayerData.UserItem> MultiExtractList = GetMultiExtractList();
                ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.Extract(MultiExtractList, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
                {
                    if (success)
                    {
                        // Reports one quest event per extracted item, passing the item id of each.
                        for (int i = 0; i < MultiExtractList.Count; i++)
                        {
                            ElsarixFramework.MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, 1, MultiExtractList[i].ItemId);
                        }
                        // The result message takes m_MultiExtractItemNumber before ClearMutiUI
                        // runs, so it shows the count that was extracted rather than the reset
                        // value 0.
                        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup",
                        ElsarixFramework.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50062, m_MultiExtractItemNumber)), delegate (string obj2)
                        {
                        }, false);
                        ClearMutiUI();
                        // The inventory is rebuilt after extraction so the removed treasures
                        // disappear, then the slots are redrawn.
                        InvenInit();
                        SlotInit();
                    }
                });
            }
        }, false);
    }

    void ClearMutiUI()
    {
        // Puts the detail panel back to its empty placeholder and disables the extract button.
        MultiTreasureInit(null);

        // Turns the expand function of the last pooled cell back on, undoing the change made on
        // entering multi-extract mode.
        m_InvenList.GetList()[m_InvenList.GetList().Count-1].SetExpandEnable(true);

        m_MultiExtractItemNumber = 0;
        sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, 0);
        sp_txt_MultiCost.text = m_MultiExtractItemNumber.ToString();
        for (int i = 0; i < m_ExtractTreasure.Count; i++)
            m_ExtractTreasure[i].sp_obj_ExtractCheck.SetActive(false);
        m_ExtractTreasure.Clear();

        // The selection highlight removed on entering bulk extract is restored here.
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(true);
    }

    public override void OnDropdownValueChanged(GameObject go, int value)
    {
        // Stores the option index, sorts the list with it, then refills the grid; InvenInit
        // applies Sorting again because FirstSet is already true by then.
        switch (go.name)
        {
            case "sp_Drd_DropDown":
                Sorting = value;
                InvenSorting(Sorting);
                InvenInit();
                break;
        }
    }
    /// <summary>
    /// 정제할 아이템 목록을얻는다.
    /// </summary>
    public List<PlayerData.UserItem> GetMultiExtractList()
    {
        // Returns one UserItem per marked cell, built from its item id and UID, in marking order;
        // with nothing marked the list is empty.
        List<PlayerData.UserItem> MultiExtractList = new List<PlayerData.UserItem>();

        for (int i = 0; i < m_ExtractTreasure.Count; i++)
        {
            MultiExtractList.Add(new PlayerData.UserItem(m_ExtractTreasure[i].GetTreasureInfo().ItemId, m_ExtractTreasure[i].GetTreasureInfo().UID));
        }
        return MultiExtractList;
    }

    /// <summary>
    /// 일괄정제 보물의 상세 UI Init
    /// </summary>
    public void MultiTreasureInit(PlayerData.UserTreasureItem item)
    {
        // With an item, fills the detail panel: evolved treasures (IsEvolve not 0) use the evolve
        // name and icon and show the evolve mark, the frame is coloured by grade, and the ability
        // text is built at size 35; with null, the panel shows the placeholder and the extract
        // button is disabled.
        if (item != null)
        {
            ItemInfo info = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
            bool IsEvolve = false;
            sp_txt_MultiName.gameObject.SetActive(true);
            sp_img_MultiIcon.gameObject.SetActive(true);
            if (item.IsEvolve == 0)
            {
                sp_obj_EvolveMarkMulti.SetActive(false);
                sp_txt_MultiName.text = info.Name;
                sp_img_MultiIcon.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
            }
            else
            {
                sp_obj_EvolveMarkMulti.SetActive(true);
                sp_txt_MultiName.text = info.EvolveName;
                sp_img_MultiIcon.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                IsEvolve = true;
            }
            sp_txt_MultiEffect.transform.parent.gameObject.SetActive(true);
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, sp_img_MultiFrame, sp_txt_MultiName, info.ItemId);
            sp_txt_MultiCost.text = m_MultiExtractItemNumber.ToString();
            sp_txt_MultiInfo.text = info.Description;
            sp_btn_Extract.interactable = true;
            SetEquippedEffect(StageLobby.SortStringTextSize.TreasureMulti, sp_txt_MultiInfo, IsEvolve, item, null, 35);

            // Character treasures also show the runner character icon taken from their first
            // ability; other types hide it.
            if (info.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
            {
                sp_img_extractRunnerIcon.sprite = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
                sp_img_extractRunnerIcon.gameObject.SetActive(true);
            }
            else
            {
                sp_img_extractRunnerIcon.gameObject.SetActive(false);
            }
        }
        else
        {
            sp_btn_Extract.interactable = false;
            sp_txt_MultiInfo.text = LocalizationMgr.GetMessage(10343);
            sp_txt_MultiCost.text = "0";
            sp_txt_MultiEffect.transform.parent.gameObject.SetActive(false);
            sp_obj_EvolveMarkMulti.SetActive(false);
            sp_txt_MultiName.gameObject.SetActive(false);
            sp_img_MultiIcon.gameObject.SetActive(false);
            sp_img_extractRunnerIcon.gameObject.SetActive(false);
            // Grade 0 and item id -1 draw the frame with no item.
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, sp_img_MultiFrame, null, -1);
        }
    }

    private void OpenSlot()
    {
        // Slots cannot be bought while equip-arrow mode is active.
        if (IsTreasureEquip)
            return;

        // The next slot is step m_TreasureSlotNumber + 1. If that step's level limit is above the
        // player's level it is sold for cash (pricetype 1), otherwise it is sold for coins
        // (pricetype 0). Example: owning 2 slots at level 25 with step 3 limited to level 30 gives
        // cash; at level 30 it gives coins.
        ExtendInvenInfo info = ElsarixFramework.MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot).Find((item) => { return item.LevelLimit > ElsarixFramework.MonoSingleton<PlayerData>.instance.PlayerLevel && item.Step == ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber + 1; });
        int pricetype = 0;
        if (info != null)
            pricetype = 1;
        else
            info = ElsarixFramework.MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot).Find((item) => { return item.Step == ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber + 1; });

        // Whether the player can afford the slot is worked out here, before the confirmation
        // popup, and the balance is not checked again when Yes is pressed.
        bool money = false;
        int price = 0;

        if (pricetype == 0)
        {
            if (info.CoinPrices <= ElsarixFramework.MonoSingleton<PlayerData>.instance.Coin)
                money = true;
            price = info.CoinPrices;
        }
        else
        {
            if (info.CashPrices <= ElsarixFramework.MonoSingleton<PlayerData>.instance.Cash)
                money = true;
            price = info.CashPrices;
        }

        // The confirmation text depends on the currency: message 50072 for coins, 50024 for cash.
        string _text = LocalizationMgr.GetMessage(50024, price);
        if (pricetype == 0)
            _text = LocalizationMgr.GetMessage(50072, price);

        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup", ElsarixFramework.UTIL.Hash("Type", "TwoBtn", "Text", _text),
            delegate (string str)
            {
                if (str == "Yes")
                {
                    if (money)
                    {
                        // pricetype is sent to the server so it charges the currency that was
                        // shown; on success the slots are redrawn and a quest event is reported.
                        ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.ExtendTreasureSlot(pricetype, (p, success) => {
                            if (success)
                            {
                                SlotInit();
                                ElsarixFramework.MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BuyTreasureSlot, 1, 0);
                            }
                        });
                    }
                    else
                    {
                        // Pricetype 1 names item 2 and pricetype 0 names item 1 as the missing
                        // currency, matching the type 1 = Coin and type 2 = Cash pairing used in
                        // the runner slot purchase; Yes then opens the matching shop tab.
                        string text = LocalizationMgr.GetMessage(50025, ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(2).Name);
                        if (pricetype == 0)
                            text = LocalizationMgr.GetMessage(50025, ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(1).Name);

                        ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup", ElsarixFramework.UTIL.Hash("Type", "TwoBtn", "Text", text), delegate (string obj)
                        {
                            if (obj == "Yes")
                            {
                                ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CloseAllPopup(true);
                                if (pricetype == 0)
                                    ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageShop", ElsarixFramework.UTIL.Hash("Type", "Gold"), delegate (string str3) { }, false);
                                else
                                    ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageShop", ElsarixFramework.UTIL.Hash("Type", "Diamond"), delegate (string str3) { }, false);
                            }
                        }, false);
                    }
                }
            }, false);
    }

    public void SetEquippedEffect(StageLobby.SortStringTextSize sizetype, Text txt, bool IsEvolve, PlayerData.UserTreasureItem m_UserIteminfo, ItemInfo iteminfo = null, int textsize = 35, bool color = false, bool tabEvolve = false, string arrowcolor = "<color=#401F0AFF>", string[] deletformet = null)
    {
        // Builds rich text listing a treasure's abilities, then optionally its evolve effect.
        // Abilities come from m_UserIteminfo's item when given, otherwise from iteminfo; each line
        // starts with a bullet sized by textsize and is followed by the localized description
        // filled with '^'-separated arguments. When no ability list is found, the text stays empty
        // and a log line is written.
        List<ItemAbilityInfo> list = null;
        // The text is cleared up front, so a missing ability list leaves the field blank rather
        // than showing the previous treasure.
        txt.text = string.Empty;

        string str = string.Empty;

        List<ItemAbilityInfo> Evolveinfo = null;

        if (m_UserIteminfo == null)
        {
            if (iteminfo != null)
            {
                list = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(iteminfo.ItemId).ListItemAbility;
                Evolveinfo = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(iteminfo.ItemId).ListTreasureEvolveResult;
            }
        }
        else
        {
            if (ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId) != null)
            {
                list = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId).ListItemAbility;
                Evolveinfo = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId).ListTreasureEvolveResult;
            }
        }

        if (list != null)
        {
            int i = 0;
            foreach (ItemAbilityInfo info in list)
            {
                string[] format = new string[1];
                int EvolveState = 0;
                // The treasure book view reads ability text with state 2; every other view uses 0.
                if (sizetype == StageLobby.SortStringTextSize.TreasureDetailBook)
                    EvolveState = 2;
                string formatstring = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetStringFormat(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, info.ItemAbilityId, EvolveState);
                string abilityLine = string.Empty;
                // A blank line separates abilities, and none is added before the first one.
                if (i > 0)
                    str += "\n\n";
           
                if (formatstring != null)
                {
                    // The format string is split on '^' into arguments; when its first part is
                    // empty, nothing is added for this ability, not even a bullet.
                    format = formatstring.Split('^');

                    if (format[0] != string.Empty)
                    {
                        format = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetFormatsString(format, m_UserIteminfo, iteminfo, info.ItemAbilityId, EvolveState);

                        // Highlight is on only when every compared argument equals the matching
                        // entry in deletformet. Example: arguments {"10","5"} against {"10","5"}
                        // are highlighted, against {"10","6"} they are not; a null deletformet
                        // means no highlight.
                        bool highlight = true;
                        if (deletformet != null)
                        {
                            for (int j = 0; j < deletformet.Length; ++j)
                            {
                                if (format.Length > j && format[j] != deletformet[j])
                                    highlight = false;
                            }
                        }
                        else
                            highlight = false;
						
                        // Japanese uses a round bullet and every other language an arrow, wrapped
                        // in a size tag so the bullet's size is independent of the text.
                        if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
                            str += "<size=" + textsize.ToString() + ">●</size>";
                        else
                            str += "<size=" + textsize.ToString() + ">▶</size>";
                        // The translated description is stored on the ability entry, and the
                        // branch below reads that stored value when no format string exists.
                        info.AbilitySkillDescription = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, info.ItemAbilityId, EvolveState);


                        if (!string.IsNullOrEmpty(info.AbilitySkillDescription))
                        {
                            TryFormat(info.AbilitySkillDescription, out abilityLine, format);
                        
                            // Continuation lines get the indent for this view so wrapped text
                            // lines up under the first line.
                            abilityLine = SetTextSort(abilityLine, sizetype);

                            if (highlight) // 색 변환
                                str += "<color=#ff0048>" + abilityLine + "</color>";
                            else
                                str += abilityLine;
                        }
                    }
                }
                else
                {
                    // Without a format string, format still holds one null argument, so {0} in the
                    // description formats as empty text.
                    if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
                        str += "<size=" + textsize.ToString() + ">●</size>";
                    else
                        str += "<size=" + textsize.ToString() + ">▶</size>";

                    TryFormat(info.AbilitySkillDescription, out abilityLine, format);

                    abilityLine = SetTextSort(abilityLine, sizetype);

                    str += abilityLine;
                }


                ++i;
            }

            string n = string.Empty;
            // The evolve effect is added for evolved treasures or when tabEvolve asks for it,
            // separated from the abilities by a blank line.
            if (tabEvolve || IsEvolve)
            {
                str += "\n\n";
                string[] evolvestr;

                // The evolve text state follows the user item's IsEvolve (0 without a user item),
                // except in the treasure book, which always uses 0.
                int EvolveState = m_UserIteminfo != null ? m_UserIteminfo.IsEvolve : 0;

                if (sizetype == StageLobby.SortStringTextSize.TreasureDetailBook)
                    EvolveState = 0;

                // Only the first entry of ListTreasureEvolveResult is used for the evolve text.
                evolvestr = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetStringFormat(ItemLocalizationTableMgr.TableName.ItemEvolveDescription, Evolveinfo[0].ItemAbilityId, EvolveState).Split('^');
                if (evolvestr != null)
                    evolvestr = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetFormatsString(evolvestr, m_UserIteminfo, iteminfo, Evolveinfo[0].ItemAbilityId, EvolveState);

                string tmpStr = ElsarixFramework.MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemEvolveDescription, Evolveinfo[0].ItemAbilityId, EvolveState);
                string ELevestr = string.Empty;

                // Without a translation the evolve line stays empty, but its bullet is still added
                // below.
                if (evolvestr.Length > 0 && !string.IsNullOrEmpty(tmpStr))
                {
                    TryFormat(tmpStr, out ELevestr, evolvestr);

                    ELevestr = SetTextSort(ELevestr, sizetype);
                }

                if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
                    str += "<size=" + textsize.ToString() + ">●</size>";
                else
                    str += "<size=" + textsize.ToString() + ">▶</size>";

                // color tints the evolve line; without it the line keeps the surrounding text
                // colour.
                if (color)
                    n = "<color=#FF85ECFF>" + ELevestr + "</color>";
                else
                    n = ELevestr;

                str += n;
            }

            txt.text = str;
        }
        else
        {
            CLog.Log("treasure info null");
        }
    }

    public bool TryFormat(string format, out string result, params string[] args)
    {
        // Formats without throwing: a FormatException gives an empty result and false. Example:
        // "{0} +{1}%" with only {"5"} fails because index 1 has no argument, so the line comes out
        // empty; the callers here do not check the return value.
        try
        {
            result = string.Format(format, args);
            return true;
        }
        catch(System.FormatException)
        {
            result = "";
            return false;
        }
    }

    string SetTextSort(string str, StageLobby.SortStringTextSize size)
    {
        // Adds the view-specific indent after every newline. Example: "Attack\nSpeed" becomes
        // "Attack\n" + SetTextEmpty(size) + "Speed"; text with no newline comes back unchanged.
        string tText = string.Empty;
        while (true)
        {
            int index = str.IndexOf("\n");
            if (index < 0)
            {
                break;
            }

            tText += str.Substring(0, index + 1);


            tText += StageLobby.instance.SetTextEmpty(size);
            str = str.Remove(0, index + 1);
        }

        tText += str;

        return tText;
    }

    public int GetExtractItemNumber(int SourceItem)
    {
        // Each loop pass overwrites number, so the result is the first ExtractNumber of the last
        // entry in the list. Example: entries whose first numbers are 3 and 5 give 5; an empty
        // list gives 0.
        List<ExtractInfo> extractlist = ElsarixFramework.MonoSingleton<ExtractTableMgr>.instance.GetExtractList(SourceItem);

        int number = 0;
        if (extractlist.Count > 0)
        {
            for (int i = 0; i < extractlist.Count; i++)
            {
                number = extractlist[i].ListExtractNumber[0].Number;
            }
        }

        return number;
    }

    private void putOn(PlayerData.UserTreasureItem treasure)
    {
        // Despite its name this unequips: it sends the treasure's UID to TakeOffTreasure and, on
        // success, rebuilds the inventory and the slots; it does nothing while equip-arrow mode is
        // active.
        if (IsTreasureEquip)
            return;
        ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.TakeOffTreasure(treasure.UID, (p, success) =>
        {
            if (success)
            {
                InvenInit();
                SlotInit();
            }
        });
    }

    private void InvenSorting(int value)
    {
        // Values outside 0 to 3 match no case and leave the list in its current order.
        switch (value)
        {
            case (int)DropDownType.RARITY_UP: UserItemList.Sort(CompareUpTreasure); break;
            case (int)DropDownType.RARITY_DOWN: UserItemList.Sort(CompareDownTreasure); break;
            case (int)DropDownType.EVOLVE_UP: UserItemList.Sort(CompareEvolveTreasure); break;
            case (int)DropDownType.EVOLVE_DOWN: UserItemList.Sort(CompareNotEvolveTreasure); break;
        }
    }

    public void EquipSlot(int slotindex)
    {
        // SelectTreasure must be set before this runs. Passive-marked treasures cannot be
        // equipped, non-runner treasures cannot go into slots 4 to 6, and runner treasures cannot
        // go into slots 1 to 3. Example: a runner treasure dropped on slot 2 shows message 70024
        // and leaves selection mode.
        if(SelectTreasure.sp_obj_PassiveMark.activeSelf )
        {
			ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup",
				ElsarixFramework.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50081)), delegate (string obj)
                { }, false);
            ClearSelectSlotUI();
            return;
        }
        else if(slotindex > 3 && !SelectTreasure.isRunnerTreasure)
        {
            ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup",
                ElsarixFramework.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70020)), delegate (string obj)
                { }, false);
            ClearSelectSlotUI();
            return;
        }
        else if(slotindex <= 3 && SelectTreasure.isRunnerTreasure)
        {
            ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.OpenPopup("StageBasicPopup",
                ElsarixFramework.UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70024)), delegate (string obj)
                { }, false);
            ClearSelectSlotUI();
            return;
        }


        // Only after all three checks pass is the equip sent to the server with the selected
        // treasure's UID and the slot number.
        ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.PutOnTreasure(SelectTreasure.GetTreasureInfo().UID, slotindex, (p, success) =>
        {
            if (success)
            {
                ElsarixFramework.SoundMgr.PlaySound2D(ElsarixFramework.ESOUND_TYPE.UI, "TreasureEquip");
                GAHelper.GALogEvent(GAHelper.GAEventCategory.Treasure, "Select", string.Empty, SelectTreasure.GetTreasureInfo().ItemId);
                // Shows the effect at index slotindex - 1 and hides all effects after one second;
                // Invoke finds InActiveSlotEffect by its name, so renaming that method stops the
                // effect from hiding.
                m_EquipEffect[slotindex - 1].SetActive(true);
                Invoke("InActiveSlotEffect", 1f);
                // Selection mode is left before the refresh, and SlotInit then also clears
                // SelectTreasure.
                ClearSelectSlotUI();
                InvenInit();
                SlotInit();
                ElsarixFramework.MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EquipTreasure, 1, 0);
            }
        });

    }

    public void CloseEquipTreasureSlotUI()
    {
        // Public entry point for leaving slot selection mode from outside this popup.
        ClearSelectSlotUI();
    }

    private void ClearSelectSlotUI()
    {
        // Returns early when sp_obj_SelectArrow2 is not assigned, so OnDisable can run before the
        // popup's references are set.
        if (sp_obj_SelectArrow2 == null)
            return;
        // Leaves equip-arrow mode fully: change buttons shown, all six arrows hidden, both dark
        // backgrounds and the overlay hidden, and no slot choice pending.
        IsTreasureEquip = false;
        sp_obj_SlotChageBtn1.SetActive(true);
        sp_obj_SlotChageBtn2.SetActive(true);
        sp_obj_SlotChageBtn3.SetActive(true);
        sp_obj_SelectArrow1.SetActive(false);
        sp_obj_SelectArrow2.SetActive(false);
        sp_obj_SelectArrow3.SetActive(false);
        sp_obj_SlotChageBtn4.SetActive(true);
        sp_obj_SlotChageBtn5.SetActive(true);
        sp_obj_SlotChageBtn6.SetActive(true);
        sp_obj_SelectArrow4.SetActive(false);
        sp_obj_SelectArrow5.SetActive(false);
        sp_obj_SelectArrow6.SetActive(false);
        sp_obj_EquipSlotBlackBg.SetActive(false);

        SelectTreasureJakeBG_Active(false, false);
        sp_obj_EquipSlotBlackBg2.SetActive(false);
        SelectSlotTreasure = -1;
    }

    private void InActiveSlotEffect()
    {
        // Hides every equip effect, not only the one just shown.
        for (int i = 0; i < m_EquipEffect.Count; i++)
            m_EquipEffect[i].SetActive(false);
    }

    private int CompareUpTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
    {
        // Each comparison also deselects and clears SelectTreasure, so after sorting two or more
        // items nothing stays selected, while SelectUID keeps its value.
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(false);
        SelectTreasure = null;
        // Orders by grade, highest first, and then by UID, highest first; only an item compared
        // with itself returns 0. Example: grade 3 with UID 10, grade 3 with UID 12 and grade 5
        // with UID 1 sort as UID 1, 12, 10.
        if ((GetTreasureInfo(item1)).Grade > (GetTreasureInfo(item2)).Grade)
            return -1;
        else if ((GetTreasureInfo(item1)).Grade == (GetTreasureInfo(item2)).Grade && item1.UID > item2.UID)
            return -1;
        else if ((GetTreasureInfo(item1)).Grade == (GetTreasureInfo(item2)).Grade && item1.UID == item2.UID)
            return 0;
        else
            return 1;
    }
    private int CompareDownTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
    {
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(false);
        SelectTreasure = null;
        // Same as CompareUpTreasure but with the lowest grade first; ties still put the higher UID
        // first.
        if ((GetTreasureInfo(item1)).Grade < (GetTreasureInfo(item2)).Grade)
            return -1;
        else if ((GetTreasureInfo(item1)).Grade == (GetTreasureInfo(item2)).Grade && item1.UID > item2.UID)
            return -1;
        else if ((GetTreasureInfo(item1)).Grade == (GetTreasureInfo(item2)).Grade && item1.UID == item2.UID)
            return 0;
        else
            return 1;
    }

    private int CompareEvolveTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
    {
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(false);
        SelectTreasure = null;
        // Orders by IsEvolve, highest first, and then by UID, highest first.
        if (item1.IsEvolve > item2.IsEvolve)
            return -1;
        else if (item1.IsEvolve == item2.IsEvolve && item1.UID > item2.UID)
            return -1;
        else if (item1.IsEvolve == item2.IsEvolve && item1.UID == item2.UID)
            return 0;
        else
            return 1;
    }
    private int CompareNotEvolveTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
    {
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(false);
        SelectTreasure = null;
        // Orders by IsEvolve, lowest first, and then by UID, highest first.
        if (item1.IsEvolve < item2.IsEvolve)
            return -1;
        else if (item1.IsEvolve == item2.IsEvolve && item1.UID > item2.UID)
            return -1;
        else if (item1.IsEvolve == item2.IsEvolve && item1.UID == item2.UID)
            return 0;
        else
            return 1;
    }


    private ItemInfo GetTreasureInfo(PlayerData.UserTreasureItem item)
    {
        // Returns the item table row for the treasure's item id, which the comparators read the
        // grade from.
        ItemInfo info = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
        return info;
    }

    private void LocalInit()
    {
        // Option i is labelled with message 10382 + i, so the options use consecutive message ids
        // in dropdown order and the label starts on the first one.
        for (int i = 0; i < sp_Drd_DropDown.options.Count; i++)
            sp_Drd_DropDown.options[i].text = LocalizationMgr.GetMessage(10382 + i);
        sp_txt_DropLabel.text = LocalizationMgr.GetMessage(10382);

        // Only slots 1 to 3 get a lock title, since runner slots are never drawn as locked.
        sp_txt_ReachLockTitle1.text =
        sp_txt_ReachLockTitle2.text =
        sp_txt_ReachLockTitle3.text = LocalizationMgr.GetMessage(10330);
        sp_txt_EmptyTitle1.text =
        sp_txt_EmptyTitle2.text =
        sp_txt_EmptyTitle3.text =
        sp_txt_EmptyTitle4.text =
        sp_txt_EmptyTitle5.text =
        sp_txt_EmptyTitle6.text =  LocalizationMgr.GetMessage(10328);
        sp_txt_EmptyInfoTitle1.text =
        sp_txt_EmptyInfoTitle2.text =
        sp_txt_EmptyInfoTitle3.text =
        sp_txt_EmptyInfoTitle4.text =
        sp_txt_EmptyInfoTitle5.text =
        sp_txt_EmptyInfoTitle6.text =  LocalizationMgr.GetMessage(10329);
        sp_txt_EvolveBtnTitle.text = LocalizationMgr.GetMessage(10308);
        sp_txt_UpgradeBtnTitle.text = LocalizationMgr.GetMessage(10334);
        sp_txt_TreasureListTitle.text = LocalizationMgr.GetMessage(10333);
        sp_txt_OwnedTitle.text = LocalizationMgr.GetMessage(10332);
        sp_txt_MultiEffect.text = LocalizationMgr.GetMessage(10336);
        sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, 0);
        sp_txt_MultiBtnTitle.text = LocalizationMgr.GetMessage(10340);

        sp_txt_TreasurebookTitle.text = LocalizationMgr.GetMessage(10375);
        sp_txt_MultiExtract.text = LocalizationMgr.GetMessage(10376);
    }

    public void SlotInit()
    {
        // Clears the selection before redrawing, so any caller that refreshes the slots also loses
        // the inventory highlight.
        if (SelectTreasure != null)
            SelectTreasure.IsSelect(false);
        SelectTreasure = null;


        for (int i = 0; i < m_TreasureSlot.Count; i++)
        {
            // Slots at or beyond the owned count are not drawn from equipment data: base slots
            // show as locked, and runner slots show empty until the runner slots are purchased.
            // Example: with m_TreasureSlotNumber 2, slots 1 and 2 show their contents and slot 3
            // is locked.
            if(i >= ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber )
            {
                if (i < 3)
                    SlotSet(SlotState.Lock, i);
                else
                {
                    //runner
                    if(ElsarixFramework.MonoSingleton<PlayerData>.instance.m_RunnerTreasureSlotOpened == 0)
                        SlotSet(SlotState.Empty, i);                   
                    else
                    {
                        // Once purchased, each runner slot shows the equipped treasure whose
                        // EquipedSlotNumber is i + 1, or empty when there is none.
                        PlayerData.UserTreasureItem treasure = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == i + 1; });
                        if(treasure == null) SlotSet(SlotState.Empty, i);
                        else SlotSet(SlotState.Treasure, i, treasure);
                    }
                }
                    
            }
            else
            {
                // Owned slots show the treasure equipped in slot i + 1; Find runs right away, so
                // the lambda sees the current i.
                PlayerData.UserTreasureItem treasure = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((obj) => { return obj.EquipedSlotNumber == i + 1; });
                if (treasure == null) SlotSet(SlotState.Empty, i);
                else SlotSet(SlotState.Treasure, i, treasure);
            }
                
        }
    }

    public void EquipTreasure(bool equip)
    {
        // Enters equip-arrow mode whenever slots exist, whatever equip is; ClearSelectSlotUI is
        // what leaves it.
        if (m_TreasureSlot.Count > 0)
        {
            IsTreasureEquip = true;
            sp_obj_EquipSlotBlackBg.SetActive(true);
        }

        // On the base tab only owned slots get an arrow, so with m_TreasureSlotNumber 2 arrows 1
        // and 2 show and arrow 3 stays hidden. On the runner tab all three runner arrows follow
        // equip.
        if (m_treasureType == TreasureType.Base)
        {
            for (int i = 0; i < m_TreasureSlot.Count; i++)
            {
                if (i < ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber)
                {
                    switch (i + 1)
                    {
                        case 1: // slot 1
                            sp_obj_SelectArrow1.SetActive(equip);
                            break;
                        case 2: // slot 2
                            sp_obj_SelectArrow2.SetActive(equip);
                            break;
                        case 3: // slot 3
                            sp_obj_SelectArrow3.SetActive(equip);
                            break;


                    }
                }
            }
        }
        else
        {
            //runner
            sp_obj_SelectArrow4.SetActive(equip);
            sp_obj_SelectArrow5.SetActive(equip);
            sp_obj_SelectArrow6.SetActive(equip);
        }        

        EquipTreasureState = equip;
    }

    public bool GetEquipTreasureState()
    {
        // Reports the flag last set by EquipTreasure or SetEquipTreasureState.
        return EquipTreasureState;
    }
    public void SetEquipTreasureState(bool state)
    {
        EquipTreasureState = state;
    }

    private enum SlotState
    { Empty, Lock, Treasure, }
    /// <summary>
    /// Hides the slot's panels, then shows the one for state; Lock on a runner index shows nothing,
    /// leaving all of that slot's panels hidden.
    /// </summary>
    private void SlotSet(SlotState state, int index, PlayerData.UserTreasureItem treasure = null)
    {
        // Only slots 1 to 3 have a lock panel, so the guard keeps the index inside m_LockSlot.
        if (index < 3 ) m_LockSlot[index].SetActive(false);

        m_TreasureSlot[index].SetActive(false);
        m_EmptySlot[index].SetActive(false);
        switch (state)
        {
            case SlotState.Empty: m_EmptySlot[index].SetActive(true); break;
            case SlotState.Lock:
                if (index < 3) // 러너는 없음
                {
                    m_LockSlot[index].SetActive(true);

                    // The slot open button is disabled when slot 3 is drawn locked while only one
                    // slot is owned, and enabled when two slots are owned, so slots are bought in
                    // order; other counts leave it as it was.
                    if (index == 2 && ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber == 1)
                        sp_btn_SlotOpenBtn.interactable = false;
                    else if (ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber == 2)
                        sp_btn_SlotOpenBtn.interactable = true;

                    LockSlotSet(index);
                }
                break;
            case SlotState.Treasure: m_TreasureSlot[index].SetActive(true); TreasureIconSetSlot(index, treasure); break;
        }
    }

    /// <summary>
    /// 잠긴 슬롯을 만들어준다.
    /// </summary>
    void LockSlotSet(int index)
    {
        // Fills a locked slot's labels from the slot-extension table, taking the entry at the same
        // index as the slot. The level limit is always shown; the cost is the cash price while the
        // player is below that level, otherwise the coin price with the coin sprite, the same rule
        // OpenSlot uses.
        Text txt = null;
        Text txt2 = null;
        Image image = null;
        List<ExtendInvenInfo> LockSlotInfo = ElsarixFramework.MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot);
        ExtendInvenInfo info = LockSlotInfo[index];
        switch (index)
        {
            case 0:
                txt = sp_txt_LockLevel1;
                image = sp_img_LockCashImage1;
                txt2 = sp_txt_LockCashCost1;
                break;
            case 1:
                txt = sp_txt_LockLevel2;
                image = sp_img_LockCashImage2;
                txt2 = sp_txt_LockCashCost2;
                break;
            case 2:
                txt = sp_txt_LockLevel3;
                image = sp_img_LockCashImage3;
                txt2 = sp_txt_LockCashCost3;
                break;
        }
        txt.text = LocalizationMgr.GetMessage(10331, info.LevelLimit);
        if (info.LevelLimit > ElsarixFramework.MonoSingleton<PlayerData>.instance.PlayerLevel)
        {
            txt2.text = info.CashPrices.ToString();
        }
        else
        {
            image.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_coin_71");
            txt2.text = info.CoinPrices.ToString();
        }
    }

    /// <summary>
    /// 슬롯에 놓여있는 보물을 만들어준다.
    /// </summary>
    void TreasureIconSetSlot(int index, PlayerData.UserTreasureItem treasure)
    {
        // Draws an equipped treasure into slot index: ability text at size 24, the normal or
        // evolved icon and evolve mark, the name, the grade-coloured frame and the enhance level.
        // When the item id is not in the table, the slot is drawn empty instead.
        Image image = null;
        Text txt2 = null;
        Text txt3 = null;


        ItemInfo info = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(treasure.ItemId);
        if (info != null)
        {
            switch (index)
            {
                case 0:
                    image = sp_img_SlotFrame1;
                    txt3 = sp_txt_SlotTeasureName1;
                    txt2 = sp_txt_SlotTreasureUpgradeCount1;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo1, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon1.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark1.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon1.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark1.SetActive(true);
                    }

                    // Base slots show the event icon overlay only for items whose EventMark is not
                    // 0, and hide it otherwise.
                    if (info.EventMark != 0)
                    {
                        Sprite tmpSprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ElsarixFramework.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));
                        sp_img_NoImPrinting1.sprite = tmpSprite;
                        sp_img_NoImPrinting1.gameObject.SetActive(true);
                    }
                    else
                        sp_img_NoImPrinting1.gameObject.SetActive(false);

                    break;
                case 1:
                    image = sp_img_SlotFrame2;
                    txt3 = sp_txt_SlotTeasureName2;
                    txt2 = sp_txt_SlotTreasureUpgradeCount2;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo2, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon2.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark2.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon2.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark2.SetActive(true);
                    }

                    if (info.EventMark != 0)
                    {
                        Sprite tmpSprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ElsarixFramework.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));
                        sp_img_NoImPrinting2.sprite = tmpSprite;
                        sp_img_NoImPrinting2.gameObject.SetActive(true);
                    }
                    else
                        sp_img_NoImPrinting2.gameObject.SetActive(false);
                    break;
                case 2:
                    image = sp_img_SlotFrame3;
                    txt3 = sp_txt_SlotTeasureName3;
                    txt2 = sp_txt_SlotTreasureUpgradeCount3;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo3, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon3.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark3.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon3.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark3.SetActive(true);
                    }
                    
                    if (info.EventMark != 0)
                    {
                        Sprite tmpSprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ElsarixFramework.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));
                        sp_img_NoImPrinting3.sprite = tmpSprite;
                        sp_img_NoImPrinting3.gameObject.SetActive(true);
                    }
                    else
                        sp_img_NoImPrinting3.gameObject.SetActive(false);
                    break;
                case 3:
                    image = sp_img_SlotFrame4;
                    txt3 = sp_txt_SlotTeasureName4;
                    txt2 = sp_txt_SlotTreasureUpgradeCount4;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo4, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon4.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark4.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon4.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark4.SetActive(true);
                    }

                    // Runner slots set the overlay to the runner character icon of the item's
                    // first ability.
                    sp_img_NoImPrinting4.sprite = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
                    break;
                case 4:
                    image = sp_img_SlotFrame5;
                    txt3 = sp_txt_SlotTeasureName5;
                    txt2 = sp_txt_SlotTreasureUpgradeCount5;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo5, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon5.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark5.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon5.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark5.SetActive(true);
                    }

                    sp_img_NoImPrinting5.sprite = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
                    break;
                case 5:
                    image = sp_img_SlotFrame6;
                    txt3 = sp_txt_SlotTeasureName6;
                    txt2 = sp_txt_SlotTreasureUpgradeCount6;
                    SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, sp_txt_SlotTreasureInfo6, treasure.IsEvolve == 1, treasure, null, 24);
                    if (treasure.IsEvolve == 0)
                    {
                        sp_img_SlotTreasureIcon6.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.Icon);
                        sp_obj_EvolveMark6.SetActive(false);
                    }
                    else
                    {
                        sp_img_SlotTreasureIcon6.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(info.EvloveIcon);
                        sp_obj_EvolveMark6.SetActive(true);
                    }

                    sp_img_NoImPrinting6.sprite = ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(info.ListItemAbility[0].Ability);
                    break;
            }

            // Evolved treasures show their evolve name, and the frame and name colour come from
            // the item's grade.
            if (treasure.IsEvolve == 0)
                txt3.text = info.Name;
            else
                txt3.text = info.EvolveName;
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(info.Grade, image, txt3, info.ItemId);
            // Enhance level 0 hides the counter; otherwise it shows message 10225 followed by the
            // level.
            if (treasure.EnhanceLevel == 0)
                txt2.gameObject.SetActive(false);
            else
            {
                txt2.gameObject.SetActive(true);
                txt2.text = LocalizationMgr.GetMessage(10225) + treasure.EnhanceLevel.ToString();
            }
        }
        else
        {
            // An unknown item id falls back to the empty panel so no stale treasure stays visible.
            m_EmptySlot[index].SetActive(true);
            m_TreasureSlot[index].SetActive(false);
        }

        // Drawing any slot treasure resets the equip-arrow flag to false.
        SetEquipTreasureState(false);
    }

    private void SlotListSet()
    {
        // The order of adding is the slot order that every index - 1 lookup relies on; this must
        // run only once, since a second call would append duplicate entries.
        m_LockSlot.Add(sp_obj_LockSlot1);
        m_LockSlot.Add(sp_obj_LockSlot2);
        m_LockSlot.Add(sp_obj_LockSlot3);

        // 보물슬롯
        m_TreasureSlot.Add(sp_obj_TreasureSlot1);
        m_TreasureSlot.Add(sp_obj_TreasureSlot2);
        m_TreasureSlot.Add(sp_obj_TreasureSlot3);

        //runner
        m_TreasureSlot.Add(sp_obj_TreasureSlot4);
        m_TreasureSlot.Add(sp_obj_TreasureSlot5);
        m_TreasureSlot.Add(sp_obj_TreasureSlot6);


        m_EmptySlot.Add(sp_obj_EmptySlot1);
        m_EmptySlot.Add(sp_obj_EmptySlot2);
        m_EmptySlot.Add(sp_obj_EmptySlot3);

        //runner
        m_EmptySlot.Add(sp_obj_EmptySlot4);
        m_EmptySlot.Add(sp_obj_EmptySlot5);
        m_EmptySlot.Add(sp_obj_EmptySlot6);

        m_EquipEffect.Add(sp_obj_EquipEffect01);
        m_EquipEffect.Add(sp_obj_EquipEffect02);
        m_EquipEffect.Add(sp_obj_EquipEffect03);

        //runner
        m_EquipEffect.Add(sp_obj_EquipEffect04);
        m_EquipEffect.Add(sp_obj_EquipEffect05);
        m_EquipEffect.Add(sp_obj_EquipEffect06);
    }

    public void InvenInit()
    {
        // Refetches the treasure list, sorts it (by grade on the very first fill, then by the
        // dropdown choice), and writes one cell per item followed by empty cells up to the
        // displayed capacity.
        UserItemList = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetUserTreasureList();


        if (!FirstSet)
        {
            UserItemList.Sort(CompareUpTreasure);
            FirstSet = true;
        }
        else if (Sorting > -1)
            InvenSorting(Sorting);


        // Capacity is the larger of the inventory size and the owned count. Example: size 20 with
        // 23 treasures gives 23 cells and shows 23/23; with 15 treasures it gives 20 cells, 5 of
        // them empty.
        int ItemCount = ElsarixFramework.MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber;
        int CheckExpand = UserItemList.Count - ItemCount;
        if (CheckExpand > 0)
            ItemCount += CheckExpand;

        sp_txt_OwndesCount.text = LocalizationMgr.GetMessage(10322, UserItemList.Count, ItemCount);

        for (int i = 0; i < ItemCount; i++)
        {
            // The pool only grows: cells are added when the pool is shorter than the needed count.
            if (m_InvenList.GetList().Count <= i)
            {
                m_InvenList.Add(sp_obj_InvenHolder, "ListItemTreasure");
            }
            if (UserItemList.Count > i)
            {
                m_InvenList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.Active, UserItemList[i]);

                // Restores the highlight on the cell that now holds the selected UID; this needs
                // SelectTreasure to still be set, which a sort of two or more items clears.
                if (SelectTreasure != null && m_InvenList.GetList()[i].GetTreasureInfo().UID == SelectUID)
                    SelectTreasureSet(m_InvenList.GetList()[i]);
            }
            else
            {
                m_InvenList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.Empty);
            }
        }
        // The cell at index ItemCount always becomes the expand button, created when the pool is
        // one short; any pooled cells after it are cleared so stale items do not show.
        if (m_InvenList.GetList().Count < ItemCount + 1)
        {
            m_InvenList.Add(sp_obj_InvenHolder, "ListItemTreasure");
            m_InvenList.GetList()[ItemCount].SetInven(ListItemTreasure.InvenTreaureType.ExpandBtn);            
        }
        else
        {
            m_InvenList.GetList()[ItemCount].SetInven(ListItemTreasure.InvenTreaureType.ExpandBtn);
            m_InvenList.GetList()[ItemCount].gameObject.SetActive(true);

            for(int i = ItemCount + 1; i < m_InvenList.GetList().Count; i++)
            {
                m_InvenList.GetList()[i].InvenClear();
            }
        }
    }

    public void SelectTreasureSet(ListItemTreasure treasure)
    {
        // The previous cell loses its highlight unless the new cell holds the same UID, so
        // reselecting the same treasure after a rebuild keeps it highlighted.
        if (SelectTreasure != null)
            if (treasure == null || SelectUID != treasure.GetTreasureInfo().UID)
                SelectTreasure.IsSelect(false);

        // A null treasure clears the selection but keeps SelectUID.
        if (treasure != null)
        {
            SelectTreasure = treasure;
            SelectTreasure.IsSelect(true);
            SelectUID = SelectTreasure.GetTreasureInfo().UID;
        }
        else SelectTreasure = null;
    }

    private void SaveTreaureCount()
    {
        // Stores the number of owned treasures each time the popup opens, under a PlayerPrefs key
        // that other code can compare against.
        PlayerPrefs.SetInt("OldTreasureItemNum", ElsarixFramework.MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count);
    }    

    private void OnDisable()
    {
        // Leaving the scene or hiding the popup always exits slot selection mode.
        ClearSelectSlotUI();
    }

    //runner
    void SetTreasureType(TreasureType type)
    {
        // Only shows and hides objects: the current tab's button is hidden, the other tab's button
        // is shown, and the runner slot group is visible only on the runner tab.
        m_treasureType = type;

        switch(m_treasureType)
        {
            case TreasureType.Base:
                sp_obj_btnBaseTreasure.SetActive(false);
                sp_obj_btnRunnerTreasure.SetActive(true);
                sp_obj_Treasureslots_Runner.SetActive(false);
                break;

            case TreasureType.Runner:
                sp_obj_btnBaseTreasure.SetActive(true);
                sp_obj_btnRunnerTreasure.SetActive(false);
                sp_obj_Treasureslots_Runner.SetActive(true);
                break;
        }
    }
}
