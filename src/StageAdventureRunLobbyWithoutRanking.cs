/*
 * Runs the lobby popup shown before an adventure run. On open it fills the currency and stamina
 * bar and the accumulated-score gauge, then shows one of three panels depending on whether the
 * current episode is a gold map, a BMO map or a regular map. As the player taps booster icons, the
 * chosen boosters are collected in ListUsedItemWhileLobby. refresh redraws counts, costs and check
 * marks from that list and the player's consumables, and PlayBtnClick passes the list to
 * OngoingGameDataMgr.StartGame. init must run before OnPopupOpened, because it fills the reward
 * slot list, sets the static handlers and Instance, and caches the gauge animations that the open
 * path uses.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using TangentFramework.HttpNetwork;
using CustomNetwork;
using ElsarixFramework;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer presses on this popup close the reward tooltip. Listener events arrive through
/// ListenerManager once init has registered the instance.
/// </summary>
public class StageAdventureRunLobbyWithoutRanking : Stage, IEventSystemHandler, IPointerDownHandler, IListener
{
    /// <summary>
    /// Each value is cast to int and matched against consumable ItemId and ItemTableMgr keys, so
    /// the values must equal those item IDs. None (0) falls into the branch of OnOffCheckMark that
    /// switches all three booster slots at once.
    /// </summary>
    public enum ItemType
    {
        None = 0,
        HpUpBooster = 300001,
        ExpBooster = 300002,
        StartBooster = 300003,
        RandomItem = 300004,
    }

    /// <summary>
    /// m_StartGame_Handler is pointed at PlayBtnClick in init, so other code starts the run through
    /// this delegate.
    /// </summary>
    public delegate void StartGame();
    /// <summary>
    /// init points m_BoosterItem_Handler at refresh. Passing a booster type through it redraws the
    /// panel and then selects that booster as if it had been tapped.
    /// </summary>
    public delegate void BoosterItemRefresh(ItemType type);
    public delegate void BMOMapSelecteRefresh();

    /// <summary>
    /// BoostItemSelect sets this field just before calling boosticoninfoupdate, which reads it to
    /// know whether it is drawing the random-booster slot. Because refresh draws RandomItem last,
    /// the field holds RandomItem after every refresh.
    /// </summary>
    ItemType m_NowITemType = ItemType.None;

    public Text sp_txt_Title { get; set; }
    public GameObject sp_obj_GoldMap { get; set; }
    public GameObject sp_obj_NomalMap { get; set; }
    public GameObject sp_obj_BMOMap { get; set; }
    public GameObject sp_obj_NormalBooster { get; set; }

    public Text sp_txt_GoldMapTitle { get; set; }
    public Text sp_txt_MapFeatureTitle { get; set; }
    public Text sp_txt_MapFeatureInfo { get; set; }
    public Text sp_txt_LimitedMattertTitle { get; set; }
    public Text sp_txt_LimitedMattertInfo { get; set; }
    public Text sp_txt_NotPurchase { get; set; }
    public Text sp_txt_NotPurchaseDes { get; set; }
    public Text sp_txt_GoldMapName { get; set; }

    public Text sp_txt_BMOMapTitle { get; set; }
    public Text sp_txt_BMOMapFeatureTitle { get; set; }
    public Text sp_txt_BMOMapFeatureInfo { get; set; }
    public Text sp_txt_BMOLimitedMattertTitle { get; set; }
    public Text sp_txt_BMOLimitedMattertInfo { get; set; }
    public Text sp_txt_BMOMapName { get; set; }
    public Text sp_txt_SelectDesc { get; set; }
    public Text sp_txt_BMOCoin { get; set; }

    public GameObject sp_obj_FinnOff { get; set; }
    public GameObject sp_obj_FinnOn { get; set; }
    public GameObject sp_obj_FinnLine { get; set; }
    public Image sp_img_FinnGrade { get; set; }
    public Text sp_txt_FinnSelectedText { get; set; }

    public GameObject sp_obj_JakeOff { get; set; }
    public GameObject sp_obj_JakeOn { get; set; }
    public GameObject sp_obj_JakeLine { get; set; }
    public Image sp_img_JakeGrade { get; set; }
    public Text sp_txt_JakeSelectedText { get; set; }

    /// <summary>
    /// SetSelectIcon fills these two fields on each BMO open. A field stays null when the player
    /// does not own that character, and ChoiceCharacter then searches the character list again by
    /// ID.
    /// </summary>
    private PlayerData.UserCharacterItem finnItem = null;
    private PlayerData.UserCharacterItem jakeItem = null;

    /// <summary>
    /// Slots 1, 2 and 3 belong to HpUpBooster, ExpBooster and StartBooster in OnOffCheckMark,
    /// BoostItemSelect and refresh. Each slot's Selected and CheckMark objects are always switched
    /// together.
    /// </summary>
    public GameObject sp_obj_Selected1 { get; set; }
    public GameObject sp_obj_CheckMark1 { get; set; }
    public Text sp_txt_BoostCount1 { get; set; }
    public Text sp_txt_BoostCost1 { get; set; }

    public GameObject sp_obj_Selected2 { get; set; }
    public GameObject sp_obj_CheckMark2 { get; set; }
    public Text sp_txt_BoostCount2 { get; set; }
    public Text sp_txt_BoostCost2 { get; set; }

    public GameObject sp_obj_Selected3 { get; set; }
    public GameObject sp_obj_CheckMark3 { get; set; }
    public Text sp_txt_BoostCount3 { get; set; }
    public Text sp_txt_BoostCost3 { get; set; }

    public Text sp_txt_RandomBoostCount { get; set; }
    public Text sp_txt_RandomBoostCost { get; set; }
    public GameObject sp_obj_RandomBoostMark { get; set; }
    public Text sp_txt_RamdomBoostMarkTitle { get; set; }

    public Button sp_btn_CashPlusBtn { get; set; }

    /// <summary>
    /// Each call to init overwrites this static handler, so it always targets the most recently
    /// initialised lobby.
    /// </summary>
    public static StartGame m_StartGame_Handler;
    /// <summary>
    /// init takes these from the gauge image and the reward button. SetAccumulatedScore plays or
    /// stops them, so it must not run before init.
    /// </summary>
    private Animation ScoreMaxAnim;
    private Animation ScoreMaxRewardBtnAnim;
    private GameObject selectObj;

    public Text sp_txt_HighscoreCount { get; set; }
    public Text sp_txt_AchievementCount { get; set; }
    public Text sp_txt_AchievementTitle { get; set; }
    public Text sp_txt_HighscoreTitle { get; set; }

    public Text sp_txt_playerlevel { get; set; }
    public GameObject sp_obj_HeartBg { get; set; }
    public GameObject sp_obj_HeartBg_Free { get; set; }
    public Text sp_txt_stamina { get; set; }
    public Text sp_txt_staminaCount { get; set; }
    public Text sp_txt_staminaFree { get; set; }
    public Text sp_txt_cash { get; set; }
    public Text sp_txt_coin { get; set; }
    public GameObject sp_obj_ButtonRanking { get; set; }

    public Image sp_img_lobbyEpisodeBg { get; set; }
    public Text sp_txt_RewardPersent { get; set; }
    public Image sp_img_Gage { get; set; }
    public Image sp_img_CharImg { get; set; }
    public Image sp_img_CharPiece { get; set; }
    public Text sp_txt_rewardCount { get; set; }
    public GameObject sp_obj_tooltip { get; set; }
    public Text sp_txt_TooltipRewardInfo { get; set; }
    public Text sp_txt_TooltipRewardName { get; set; }
    public Text sp_txt_scoreAcc { get; set; }
    public Image sp_img_ButtonReward { get; set; }
    public GameObject sp_obj_ItemList { get; set; }

    public Image sp_img_recommend { get; set; }
    public Image sp_img_recommend2 { get; set; }
    public GameObject sp_obj_ExclamMark { get; set; }

    public Text sp_txt_name1 { get; set; }
    public Image sp_img_char1 { get; set; }
    public Image sp_img_flag1 { get; set; }
    public Text sp_txt_score1 { get; set; }

    public Text sp_txt_name2 { get; set; }
    public Image sp_img_char2 { get; set; }
    public Image sp_img_flag2 { get; set; }
    public Text sp_txt_score2 { get; set; }

    public Text sp_txt_name3 { get; set; }
    public Image sp_img_char3 { get; set; }
    public Image sp_img_flag3 { get; set; }
    public Text sp_txt_score3 { get; set; }

    public Text sp_txt_name4 { get; set; }
    public Image sp_img_char4 { get; set; }
    public Image sp_img_flag4 { get; set; }
    public Text sp_txt_score4 { get; set; }

    public Text sp_txt_myRank { get; set; }
    public Image sp_img_myMedal { get; set; }

    public Text sp_txt_rankTitle { get; set; }
    public Text sp_txt_DailyTitle { get; set; }
    public Text sp_txt_DailyRemainTime { get; set; }

    private List<GameObject> listHeartBg = new List<GameObject>();

    /// <summary>
    /// Holds one entry per child of sp_obj_ItemList, in child order. init fills it and
    /// SetBestReward maps episode rewards onto it by index.
    /// </summary>
    private List<ListItemRewardItem> listRewardItem = new List<ListItemRewardItem>();

    /// <summary>
    /// init sets this static reference to the current lobby.
    /// </summary>
    public static StageAdventureRunLobbyWithoutRanking Instance;

    public static BoosterItemRefresh m_BoosterItem_Handler;
    public static BMOMapSelecteRefresh m_BMOMap_Handler;

    private bool IsPrevRewardRefresh = false;
    private bool IsRankingRefresh = false;

    /// <summary>
    /// Holds at most one entry per booster item ID, each with n = 1. It is cleared on every popup
    /// open and handed to StartGame when the run begins.
    /// </summary>
    private List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby = new List<OngoingGameData.ItemInfo>();

    private int listItemCount = 0;
    private bool prevPageItem = false;
    private bool nextPageItem = false;
    private int curPageCount = 0;

    private bool isFirstRelay = false;

    private DateTime RefreshTime = DateTime.Now;

    /// <summary>
    /// Must run before OnPopupOpened. Each call appends the item list children to listRewardItem
    /// again, so it is meant to run once per instance.
    /// </summary>
    public override void init()
    {
        // Each child contributes the ListItemRewardItem component it carries, keeping the order of
        // the hierarchy.
        for (int i = 0; i < sp_obj_ItemList.transform.childCount; ++i)
        {
            listRewardItem.Add(sp_obj_ItemList.transform.GetChild(i).GetComponent<ListItemRewardItem>());
        }

        m_StartGame_Handler = new StartGame(PlayBtnClick);

        // The ranking type is fixed to Daily here, so the GetRankingList request in AlarmControll
        // queries the daily table.
        PlayerData.instance.m_CurRankingType = RankingTableMgr.RankingRewardType.Daily;
        // The diamond top-up button is clickable only when payment is allowed and the build type
        // is not Korea_CultureLand.
        sp_btn_CashPlusBtn.interactable = GameDefine.isAbleToPay && (GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand);
        StageLobby.instance.SetTitleFont(sp_txt_Title);

        // After registration, HandleEvent receives the listener events.
        ListenerManager.instance.AddListener(this);
        m_BoosterItem_Handler = new BoosterItemRefresh(refresh);
        // RefreshTime starts from the server clock rather than the local clock.
        RefreshTime = PlayerData.instance.m_ServerDateTime;

        Instance = this;

        // LocalInit writes fixed localized labels once. Texts that depend on the episode are set
        // later when the popup opens.
        LocalInit();
        // The animations must be cached before the first OnPopupOpened, because
        // SetAccumulatedScore uses them straight away.
        ScoreMaxAnim = sp_img_Gage.GetComponent<Animation>();
        ScoreMaxRewardBtnAnim = sp_img_ButtonReward.GetComponent<Animation>();
    }

    /// <summary>
    /// Any event whose name contains "changeStatus" as a substring redraws the currency and stamina
    /// bar. Every event returns true, whether or not it was handled.
    /// </summary>
    public bool HandleEvent(string eventName, object data)
    {
        if (eventName.Contains("changeStatus"))
        {
            SetUserTopInfo();
        }
        return true;
    }

    /// <summary>
    /// A press anywhere on this popup hides the accumulated-reward tooltip opened by
    /// Image_accumulatedReward. It also closes the StageToolTip popup when that is the current
    /// popup.
    /// </summary>
    public void OnPointerDown(PointerEventData eventData)
    {
        if (sp_obj_tooltip != null)
        {
            if (sp_obj_tooltip.activeSelf)
            {
                sp_obj_tooltip.SetActive(false);
            }
        }
        if (StageMgr.instance.CurPopupName == "StageToolTip")
            StageMgr.instance.CloseCurPopup(true, true);
    }

    /// <summary>
    /// The shared steps run first: save the callback, mark the lobby ready, draw the top bar, draw
    /// the gauge, check the ranking alarm and hide the tooltip. The method then branches on episode
    /// type. The gold check comes first, so an episode that passes both the gold and the BMO check
    /// takes the gold path. Every branch clears the booster picks, redraws with refresh(None), sets
    /// the canvas sort order and reports "Open" through PopupCallback.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        PopupCallback = callback;
        // inGameReady stays true while this lobby is open. It is cleared when the run starts or
        // the popup closes.
        StageLobby.instance.inGameReady = true;
        SetUserTopInfo();

        SetAccumulatedScore();
        SetMapPoint();

        AlarmControll();

        sp_obj_tooltip.SetActive(false);

        // Gold maps keep the normal booster panel but hide the ranking button.
        if (EpisodeTableMgr.instance.CheckGoldMap(PlayerData.instance.CurEpisodeID))
        {
            sp_obj_NormalBooster.SetActive(true);
            sp_obj_ButtonRanking.SetActive(false);

            sp_obj_BMOMap.SetActive(false);
            sp_obj_GoldMap.SetActive(true);
            sp_obj_NomalMap.SetActive(false);            

            SetGoldMapInfo();

            ListUsedItemWhileLobby.Clear();
            refresh(ItemType.None);
            // The gold and BMO branches hide the random booster mark after refresh, because
            // refresh may have shown it through RandomBoosterEffect when m_RandomBooster is
            // nonzero. The regular branch leaves the mark as refresh set it.
            sp_obj_RandomBoostMark.SetActive(false);

            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            PopupCallback("Open");
        }
        else if (EpisodeTableMgr.instance.CheckBMOMap(PlayerData.instance.CurEpisodeID))
        {
            // Can open the help popup on top of this lobby the first time a BMO map is shown.
            CheckFirstOpen();

            // BMO maps hide both the booster panel and the ranking button.
            sp_obj_NormalBooster.SetActive(false);
            sp_obj_ButtonRanking.SetActive(false);

            sp_obj_BMOMap.SetActive(true);
            sp_obj_GoldMap.SetActive(false);
            sp_obj_NomalMap.SetActive(false);

            // Both selection lines start off, so no character counts as chosen until the player
            // taps one. Until then CheckFirstChar blocks the start button.
            sp_obj_FinnLine.SetActive(false);
            sp_obj_JakeLine.SetActive(false);

            SetSelectIcon();
            SetBMOMapInfo();

            ListUsedItemWhileLobby.Clear();
            refresh(ItemType.None);
            sp_obj_RandomBoostMark.SetActive(false);

            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            PopupCallback("Open");
        }
        else
        {
            // Only regular maps fill the achievement and high-score counters, the best-reward
            // slots and the top-three ranking.
            InfoInit();
            SetBestReward();
            SetRankInfo();

            sp_obj_NormalBooster.SetActive(true);
            sp_obj_ButtonRanking.SetActive(true);

            sp_obj_BMOMap.SetActive(false);
            sp_obj_GoldMap.SetActive(false);
            sp_obj_NomalMap.SetActive(true);

            ListUsedItemWhileLobby.Clear();
            refresh(ItemType.None);

            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
            PopupCallback("Open");
        }
    }

    protected override void setVariable(){}	

    /// <summary>
    /// Buttons are identified by GameObject name. The base handler runs first for every click.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {        
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // inGameReady is cleared before the stamina check, so it stays false even when the
            // check stops the run.
            case "Button_AdventureRun":
                StageLobby.instance.inGameReady = false;
                // The run goes ahead only when the lobby's stamina check returns true for the
                // current stamina and a cost of 1.
                if (StageLobby.instance.NoticeLackWhenGameStartByOpenPopup(PlayerData.instance.Stamina, 1))
                {
                    // In BMO episodes a character must first be chosen with the Finn or Jake
                    // button. Otherwise a one-button message popup appears and the run does not
                    // start.
                    if (PlayerData.instance.IsBMOEpisode && !CheckFirstChar())
                    {
                        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(70057)), (string str) => {  }, false);
                    }
                    else
                    {
                        // Multi-touch is turned on before loading gameplay. The map and this
                        // lobby close for the run, as the trial map does.
                        Input.multiTouchEnabled = true;
                        StageMgr.instance.CloseAllPopup(false);
                        StageMgr.instance.SetCurStage("StageInGameLoading");
                    }
                }
                break;

            case "Button_Close":
            case "Button_EpisodeMap":
                // Closing resets InGameResult and inGameReady, closes this popup, and then closes
                // any toast through its static handler when one is set.
                OngoingGameDataMgr.instance.InGameResult = false;
                StageLobby.instance.inGameReady = false;
                StageMgr.instance.CloseCurPopup(true, true);

                if (StageToast.m_ToastMessageClose_Handler != null)
                {
                    StageToast.m_ToastMessageClose_Handler();
                }

                break;

            // Tapping a booster icon uses owned stock when there is any. Otherwise it opens the
            // purchase popup (see BuyBoostItem).
            case "Booster01":
            case "Booster1Check":
                BuyBoostItem(ItemType.HpUpBooster, sp_obj_Selected1, sp_obj_CheckMark1);
                break;
            case "Booster02":
            case "Booster2Check":
                BuyBoostItem(ItemType.ExpBooster, sp_obj_Selected2, sp_obj_CheckMark2);
                break;
            case "Booster03":
            case "Booster3Check":
                BuyBoostItem(ItemType.StartBooster, sp_obj_Selected3, sp_obj_CheckMark3);
                break;
            // Tapping a visible mark deselects the booster. The marks are hidden first, and with
            // null objects BoosterItemUse removes an existing pick for this item instead of
            // keeping it.
            case "sp_obj_CheckMark1":
            case "sp_obj_Selected1":
                OnOffCheckMark(ItemType.HpUpBooster, false);
                BoosterItemUse(ItemType.HpUpBooster, null, null);
                break;
            case "sp_obj_CheckMark2":
            case "sp_obj_Selected2":
                OnOffCheckMark(ItemType.ExpBooster, false);
                BoosterItemUse(ItemType.ExpBooster, null, null);
                break;
            case "sp_obj_Selected3":
            case "sp_obj_CheckMark3":
                OnOffCheckMark(ItemType.StartBooster, false);
                BoosterItemUse(ItemType.StartBooster, null, null);
                break;
            // The random booster has no owned-stock path, so both of its controls always open the
            // purchase popup.
            case "BoosterRandom":
            case "CostBgRandom":
                BuyBoostItem(ItemType.RandomItem, null, null);
                break;
            // The cost buttons open the purchase popup even when the player already owns stock of
            // that booster.
            case "CostBg01":
                BuyBoosterItem(ItemType.HpUpBooster);
                break;
            case "CostBg02":
                BuyBoosterItem(ItemType.ExpBooster);
                break;
            case "CostBg03":
                BuyBoosterItem(ItemType.StartBooster);
                break;
            // CloseAllPopup(true) closes this lobby before the shop opens on the requested tab.
            case "sp_btn_CashPlusBtn":
                StageMgr.instance.CloseAllPopup(true);
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Diamond"), (string str) => { }, false);
                break;
            case "Button_CoinPlus":
                StageMgr.instance.CloseAllPopup(true);
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Gold"), (string str) => { }, false);
                break;
            case "Button_HeartPlus":
                StageMgr.instance.CloseAllPopup(true);
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Heart"), (string str) => { }, false);
                break;
            // Opens the full StageAdventureRunLobby popup, which this lobby leaves out.
            case "sp_obj_ButtonRanking":
                StageMgr.instance.OpenPopup("StageAdventureRunLobby", null, (string str) => { }, false);
                break;
            // The tooltip opened here is closed again by OnPointerDown.
            case "Image_accumulatedReward":
                if (sp_obj_tooltip.activeSelf == false)
                {
                    sp_obj_tooltip.SetActive(true);
                }
                break;
            // A reward can be claimed only when the gauge is full (fillAmount of 1). The server
            // claim runs first, then the best score is fetched again, and only after both succeed
            // do the confirmation popup and the gauge redraw follow. If either step fails, nothing
            // visible changes.
            case "sp_img_ButtonReward":
                if (sp_img_Gage.fillAmount < 1)
                {
                    break;
                }
                PlayerDataMgr.instance.GetAccumulatedScoreReward(PlayerData.instance.CurEpisodeID, (Packet p, bool success) =>
                {
                    if (success)
                    {
                        PlayerDataMgr.instance.GetMyEpisodeBestScore((p2, success2) =>
                        {
                            if (success2)
                            {
                                StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50028)), (string str) => { }, false);
                                SetAccumulatedScore();
                            }
                        });
                    }
                });
                break;

            // The Finn button does nothing unless the player owns Finn, shown by FinnOn being
            // active. The two selection lines are kept mutually exclusive.
            case "sp_obj_FinnBtn":
                if (sp_obj_FinnOn.activeSelf == false)
                {
                    return;
                }
                if (sp_obj_JakeLine.activeSelf)
                {
                    sp_obj_JakeLine.SetActive(false);
                }
                sp_obj_FinnLine.SetActive(true);
                // 101 is the same ID SetSelectIcon uses to look up finnItem.
                ChoiceCharacter(finnItem, 101);
                break;
            // Mirrors the Finn case, using the Jake objects and ID 104.
            case "sp_obj_JakeBtn":
                if (sp_obj_JakeOn.activeSelf == false)
                {
                    return;
                }
                if (sp_obj_FinnLine.activeSelf)
                {
                    sp_obj_FinnLine.SetActive(false);
                }
                sp_obj_JakeLine.SetActive(true);
                ChoiceCharacter(jakeItem, 104);
                break;
            // Opens the same help popup that CheckFirstOpen shows on the first BMO visit.
            case "Button_Help":
                StageMgr.instance.OpenPopup("StageBMOPopup", UTIL.Hash("Wait", null), (string str) => { }, false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The random booster always goes to purchase. For the other boosters, no stock or a count of 0
    /// or less also opens the purchase popup. Otherwise the marks are switched on before
    /// BoosterItemUse runs, so BoosterItemUse sees an active object and keeps any existing pick.
    /// Example: HpUpBooster with Number 2 and no pick yet gets an entry added with n = 1. Tapping
    /// it again leaves that entry in place.
    /// </summary>
    private void BuyBoostItem(ItemType type, GameObject selectImg, GameObject checkImg)
    {
        if (type == ItemType.RandomItem)
        {
            BuyBoosterItem(type);
            return;
        }

        PlayerData.UserItem boosteritem = PlayerData.instance.GetUserConsumableList().Find(item => item.ItemId == (int)type);
        if (boosteritem == null || boosteritem.Number <= 0)
        {
            BuyBoosterItem(type);
        }
        else
        {
            OnOffCheckMark(type, true);
            BoosterItemUse(type, selectImg, checkImg);
        }
    }

    /// <summary>
    /// An open toast is closed first so the purchase popup does not stack on it. The item table row
    /// for the booster is passed under the "Type" key.
    /// </summary>
    private void BuyBoosterItem(ItemType type)
    {
        if (StageMgr.instance.CurPopupName == "StageToast")
        {
            StageMgr.instance.CloseCurPopup(true, true);
        }

        StageMgr.instance.OpenPopup("StagePopupBooster", Hash("Type", ItemTableMgr.instance.GetItemData((int)type)), (string str) => { }, false);
    }

    #region Gold Cross Map
    /// <summary>
    /// Description lines get bullet markers from SetString. Nothing changes when the episode has no
    /// info.
    /// </summary>
    private void SetGoldMapInfo()
    {
        EpisodeInfo info = EpisodeTableMgr.instance.GetEpisodeInfo(PlayerData.instance.CurEpisodeID);
        if (info != null)
        {
            sp_txt_MapFeatureInfo.text = SetString(info.Description1);
            sp_txt_LimitedMattertInfo.text = SetString(info.Description2);

            sp_txt_GoldMapName.text = info.Name;
        }
    }
    #endregion

    #region BMO Map
    /// <summary>
    /// Reads the stored int "BMOFirstOpen", with 0 as the default. The help popup opens only while
    /// that value is 0 or less.
    /// </summary>
    private void CheckFirstOpen()
    {
        if(UTIL.PreGetInt("BMOFirstOpen", 0) > 0)
        {
            return;
        }

        StageMgr.instance.OpenPopup("StageBMOPopup", UTIL.Hash("Wait", null), (string str) => { }, false);
    }

    /// <summary>
    /// The On and Off objects show whether Finn (101) and Jake (104) are owned. The grade image
    /// comes from the owned character's Grade, or from the item table when the character is not
    /// owned, so an unowned character still shows a grade.
    /// </summary>
    private void SetSelectIcon()
    {
        bool findn = false;
        bool findj = false;

        int finnid = 101;
        int jakeid = 104;

        finnItem = PlayerData.instance.GetUserCharacterInfo(finnid);
        jakeItem = PlayerData.instance.GetUserCharacterInfo(jakeid);

        if (finnItem != null)
        {
            findn = true;
        }

        if (jakeItem != null)
        {
            findj = true;
        }

        sp_obj_FinnOn.SetActive(findn);
        sp_obj_FinnOff.SetActive(!findn);

        sp_obj_JakeOn.SetActive(findj);
        sp_obj_JakeOff.SetActive(!findj);

        PlayerData.UserCharacterItem CharacterItem = PlayerData.instance.GetUserCharacterInfo(finnid);
        if (CharacterItem != null)
        {
            StageLobby.instance.SetCharacterGrade_ImageSet_Handler(CharacterItem.Grade, false, sp_img_FinnGrade, null);
        }
        else
        {
            ItemInfo finnInfo = ItemTableMgr.instance.GetItemData(finnid);
            StageLobby.instance.SetCharacterGrade_ImageSet_Handler(finnInfo.Grade, false, sp_img_FinnGrade, null);
        }

        PlayerData.UserCharacterItem jakeCharacter = PlayerData.instance.GetUserCharacterInfo(jakeid);
        if (jakeCharacter != null)
        {
            StageLobby.instance.SetCharacterGrade_ImageSet_Handler(jakeCharacter.Grade, false, sp_img_JakeGrade, null);
        }
        else
        {
            ItemInfo jakeInfo = ItemTableMgr.instance.GetItemData(jakeid);
            StageLobby.instance.SetCharacterGrade_ImageSet_Handler(jakeInfo.Grade, false, sp_img_JakeGrade, null);
        }
    }

    /// <summary>
    /// Returns true when either selection line is active. The lines are switched on only by the
    /// Finn and Jake button cases, and both are reset when a BMO map opens.
    /// </summary>
    private bool CheckFirstChar()
    {
        if(sp_obj_FinnLine.activeSelf || sp_obj_JakeLine.activeSelf)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// When the cached item is null, the character list is searched by ItemId. The ID is stored in
    /// m_BMOMapCharacterId before StageLobby.ChoiceCharacter is called with the BMO episode flag.
    /// </summary>
    private void ChoiceCharacter(PlayerData.UserCharacterItem userItem, int characterIndex)
    {
        if (userItem == null)
        {
            userItem = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == characterIndex);
        }

        PlayerData.instance.m_BMOMapCharacterId = characterIndex;
        StageLobby.instance.ChoiceCharacter(userItem, 0, false, PlayerData.instance.IsBMOEpisode);
    }

    /// <summary>
    /// Besides the description texts, shows the player's m_bmoCoin count inside a rich-text colour
    /// and size tag.
    /// </summary>
    private void SetBMOMapInfo()
    {
        EpisodeInfo info = EpisodeTableMgr.instance.GetEpisodeInfo(PlayerData.instance.CurEpisodeID);
        if (info != null)
        {
            sp_txt_BMOMapFeatureInfo.text = SetString(info.Description1);
            sp_txt_BMOLimitedMattertInfo.text = SetString(info.Description2);

            sp_txt_BMOMapName.text = info.Name;
            sp_txt_BMOCoin.text = string.Format("<color=#ffe400><size=25>{0}</size></color>", PlayerData.instance.m_bmoCoin.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Splits the text on '\n' and rebuilds it with a marker in front of every line and a newline
    /// after it. Example: "A\nB" becomes marker+"A\n"+marker+"B\n". Null or empty input returns an
    /// empty string, and a trailing newline in the input produces a last line that holds only a
    /// marker.
    /// </summary>
    private string SetString(string str)
    {
        if (string.IsNullOrEmpty(str) == true)
        {
            return string.Empty;
        }
        string symbol = "<color=#401F0AFF><size=18>▶</size></color>";
        string message = string.Empty;
        string[] strArray = str.Split('\n');
        for (int i = 0; i < strArray.Length; ++i)
        {
            message += symbol + strArray[i] + "\n";
        }
        return message;
    }

    /// <summary>
    /// Reached through m_StartGame_Handler. Passing None clears all three slots' marks before the
    /// picks are handed to StartGame, and then the title is redrawn.
    /// </summary>
    private void PlayBtnClick()
    {
        OnOffCheckMark(ItemType.None, false);
        OngoingGameDataMgr.instance.StartGame(PlayerData.Gamemode.AdventureRun, ListUsedItemWhileLobby);
        SetInfo();
    }

    /// <summary>
    /// RandomItem has no marks. None, or any other value not listed, switches all three booster
    /// slots.
    /// </summary>
    private void OnOffCheckMark(ItemType type, bool isON)
    {
        switch (type)
        {
            case ItemType.HpUpBooster:
                sp_obj_CheckMark1.SetActive(isON);
                sp_obj_Selected1.SetActive(isON);
                break;
            case ItemType.ExpBooster:
                sp_obj_CheckMark2.SetActive(isON);
                sp_obj_Selected2.SetActive(isON);
                break;
            case ItemType.StartBooster:
                sp_obj_CheckMark3.SetActive(isON);
                sp_obj_Selected3.SetActive(isON);
                break;
            case ItemType.RandomItem:
                break;
            default:
                sp_obj_CheckMark1.SetActive(isON);
                sp_obj_Selected1.SetActive(isON);
                sp_obj_CheckMark2.SetActive(isON);
                sp_obj_Selected2.SetActive(isON);
                sp_obj_CheckMark3.SetActive(isON);
                sp_obj_Selected3.SetActive(isON);
                break;
        }
    }

    /// <summary>
    /// The mark title is message 10903 filled with the name of the first ApplyAbility entry, so the
    /// row needs at least one ability. Nothing is shown when no random item row exists for the ID.
    /// </summary>
    private void RandomBoosterEffect(int itemid)
    {
        InGameRandomItemInfo info = InGameRandomItemTableMgr.instance.GetInGameRandomItem(itemid);
        if(info != null)
        {
            sp_txt_RamdomBoostMarkTitle.text = LocalizationMgr.GetMessage(10903, ItemTableMgr.instance.GetAbilityData(info.ApplyAbility[0].AbilityId).Name);
            sp_obj_RandomBoostMark.SetActive(true);
        }
    }

    /// <summary>
    /// Redraws the slots in a fixed order: Start, HpUp, Exp and Random. The type argument then
    /// selects that booster as a tap would, which the purchase flow uses through
    /// m_BoosterItem_Handler. None and RandomItem only redraw.
    /// </summary>
    private void refresh(ItemType type)
    {
        SetInfo();
        BoostItemSelect(ItemType.StartBooster);
        BoostItemSelect(ItemType.HpUpBooster);
        BoostItemSelect(ItemType.ExpBooster);
        BoostItemSelect(ItemType.RandomItem);

        // A pending random booster (nonzero ID) shows its effect mark. When the ID is 0,
        // boosticoninfoupdate has already hidden the mark while drawing the random slot.
        if (PlayerData.instance.m_RandomBooster != 0)
        {
            RandomBoosterEffect(PlayerData.instance.m_RandomBooster);
        }

        switch (type)
        {
            case ItemType.HpUpBooster:
                OnOffCheckMark(ItemType.HpUpBooster, true);
                BoosterItemUse(ItemType.HpUpBooster, sp_obj_Selected1, sp_obj_CheckMark1);
                break;
            case ItemType.ExpBooster:
                OnOffCheckMark(ItemType.ExpBooster, true);
                BoosterItemUse(ItemType.ExpBooster, sp_obj_Selected2, sp_obj_CheckMark2);                
                break;
            case ItemType.StartBooster:
                OnOffCheckMark(ItemType.StartBooster, true);
                BoosterItemUse(ItemType.StartBooster, sp_obj_Selected3, sp_obj_CheckMark3);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Toggles one booster pick. With no stock or a count of 0 or less, it hides the given slot
    /// objects and shows a toast, unless a toast is already current. With stock, it adds an entry
    /// holding the item UID, the item ID and n = 1 when none exists yet. An existing entry is
    /// removed only when obj is null or inactive.
    /// </summary>
    private void BoosterItemUse(ItemType type, GameObject obj, GameObject obj2)
    {
        PlayerData.UserItem boosteritem = PlayerData.instance.GetUserConsumableList().Find(item => item.ItemId == (int)type);

        if (boosteritem == null || boosteritem.Number <= 0)
        {
            // When obj is given, obj2 must be given too, because the two are hidden together.
            if (obj != null)
            {
                obj.SetActive(false);
                obj2.SetActive(false);
            }
            if (StageMgr.instance.CurPopupName != "StageToast")
            {
                // The toast's callback ignores the reply, so the toast only informs the player.
                StageMgr.instance.OpenPopup("StageToast"
                , UTIL.Hash("TextInfo", LocalizationMgr.GetMessage(10906), "LocalPosition", new Vector3(2f, -356f, 0f)), (string str) =>
                {
                    if (str == "No")
                    {
                    }
                }, false);
            }
        }
        else
        {
            if (ListUsedItemWhileLobby.Find(item => item.i == boosteritem.ItemId) == null)
            {
                OngoingGameData.ItemInfo item = new OngoingGameData.ItemInfo();
                item.u = boosteritem.UID;
                item.i = boosteritem.ItemId;
                item.n = 1;
                ListUsedItemWhileLobby.Add(item);
            }
            else
            {
                if (obj == null || obj.activeSelf == false)
                {
                    ListUsedItemWhileLobby.Remove(ListUsedItemWhileLobby.Find(item => item.i == boosteritem.ItemId));
                }
            }
        }
    }

    /// <summary>
    /// The count text shows owned stock, or "0" when nothing is owned. For the random slot, the
    /// count reads "1" while a random booster is pending, and otherwise reads "0" with the mark
    /// hidden. The cost uses thousands separators, so 1500 becomes "1,500". info must not be null.
    /// </summary>
    private void boosticoninfoupdate(PlayerData.UserItem expitem, GameObject select, Text boostcount, ItemInfo info, Text boostcost)
    {
        if (expitem != null)
        {
            boostcount.text = expitem.Number.ToString();
        }
        else
        {
            boostcount.text = "0";
        }

        if (PlayerData.instance.m_RandomBooster != 0 && m_NowITemType == ItemType.RandomItem)
        {
            boostcount.text = "1";
        }
        else if(m_NowITemType == ItemType.RandomItem)
        {
            boostcount.text = "0";
            sp_obj_RandomBoostMark.SetActive(false);
        }

        boostcost.text = string.Format("{0:#,##0}", info.CoinPricesApplyEventFactor);
    }

    /// <summary>
    /// A slot's marks reflect whether its item is in ListUsedItemWhileLobby and is owned.
    /// m_NowITemType is set before the count is drawn because boosticoninfoupdate branches on it.
    /// </summary>
    private void BoostItemSelect(ItemType type)
    {
        ItemInfo boosteritem = ItemTableMgr.instance.GetItemData((int)type);
        string strbooster = StringConfigTableMgr.instance.GetStringConfigData("BoosterIconNomal");

        PlayerData.UserItem expitem = PlayerData.instance.GetUserConsumableList().Find(item => item.ItemId == (int)type);

        m_NowITemType = type;

        if (expitem != null && ListUsedItemWhileLobby.Find(item => item.i == expitem.ItemId) != null)
        {
            OnOffCheckMark(type, true);
        }
        else
        {
            OnOffCheckMark(type, false);
        }

        switch (type)
        {
            case ItemType.HpUpBooster:
                boosticoninfoupdate(expitem, sp_obj_Selected1, sp_txt_BoostCount1, boosteritem, sp_txt_BoostCost1);
                break;
            case ItemType.ExpBooster:
                boosticoninfoupdate(expitem, sp_obj_Selected2, sp_txt_BoostCount2, boosteritem, sp_txt_BoostCost2);
                break;
            case ItemType.StartBooster:
                boosticoninfoupdate(expitem, sp_obj_Selected3, sp_txt_BoostCount3, boosteritem, sp_txt_BoostCost3);
                break;
            case ItemType.RandomItem:
                strbooster = StringConfigTableMgr.instance.GetStringConfigData("BoosterIconRandom");
                boosticoninfoupdate(expitem, null, sp_txt_RandomBoostCount, boosteritem, sp_txt_RandomBoostCost);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The map, limit, BMO, selection and ranking titles are written only when Version_Client is 4
    /// or higher. Below that they keep their existing text.
    /// </summary>
    private void LocalInit()
    {
        sp_txt_RamdomBoostMarkTitle.text = LocalizationMgr.GetMessage(10903);
        sp_txt_TooltipRewardInfo.text = LocalizationMgr.GetMessage(70037);
        sp_txt_scoreAcc.text = LocalizationMgr.GetMessage(70039);
        sp_txt_AchievementTitle.text = LocalizationMgr.GetMessage(10701);
        sp_txt_HighscoreTitle.text = LocalizationMgr.GetMessage(10702);
        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_GoldMapTitle.text = LocalizationMgr.GetMessage(10940);
            sp_txt_MapFeatureTitle.text = LocalizationMgr.GetMessage(10941);
            sp_txt_LimitedMattertTitle.text = LocalizationMgr.GetMessage(10942);
            sp_txt_NotPurchase.text = LocalizationMgr.GetMessage(10943);
            sp_txt_NotPurchaseDes.text = LocalizationMgr.GetMessage(10944);
            sp_txt_BMOMapTitle.text = LocalizationMgr.GetMessage(10940);
            sp_txt_BMOMapFeatureTitle.text = LocalizationMgr.GetMessage(10941);
            sp_txt_BMOLimitedMattertTitle.text = LocalizationMgr.GetMessage(10942);
            sp_txt_SelectDesc.text = LocalizationMgr.GetMessage(70057);

            sp_txt_rankTitle.text = LocalizationMgr.GetMessage(10927);
            sp_txt_DailyTitle.text = LocalizationMgr.GetMessage(10937);
        }
    }

    /// <summary>
    /// Set in the SetRankInfo callback to server time plus the refresh seconds. loop shows the
    /// ranking countdown only while this value is later than m_ServerDateTime.
    /// </summary>
    DateTime rankRemainTime = DateTime.Now;

    /// <summary>
    /// The title is message 10700 filled with the current episode ID.
    /// </summary>
    private void SetInfo()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(10700, PlayerData.instance.CurEpisodeID);
    }

    private void SetCharIcon()
    {
    }

    /// <summary>
    /// Walks the map pieces in order and counts the "MileStone" pieces seen so far. Every piece's
    /// length is added to the total. A piece's length is added to the current distance only while
    /// LongestDistance is at least that running count, and the current distance starts at 1.
    /// Example: pieces [A, MileStone, B] with LongestDistance 0 add only A to the current distance.
    /// If the stored value is above the milestone count, it is lowered to that count on the
    /// returned record.
    /// </summary>
    private void SetMapPoint()
    {
        PlayerData.EpisodeBestScore mapDistance = PlayerData.instance.GetMyEpisodeDistance(PlayerData.instance.CurEpisodeID);

        string[] mapNames = EpisodeTableMgr.instance.GetEpisodeMapNames(PlayerData.instance.CurEpisodeID, false);
        float totalDistance = 0f;
        float curDistance = 1f;
        int mileStoneCount = 0;

        for (int i = 0; i < mapNames.Length; ++i)
        {
            if (mapNames[i].Contains("MileStone"))
            {
                mileStoneCount++;
            }
            if (mapDistance != null && mapDistance.LongestDistance >= mileStoneCount)
            {
                curDistance += PlatformPoolManager.GetPlatformDistance(mapNames[i]);
            }
            totalDistance += PlatformPoolManager.GetPlatformDistance(mapNames[i]);
        }

        if (mapDistance != null && mapDistance.LongestDistance > mileStoneCount)
        {
            mapDistance.LongestDistance = mileStoneCount;
        }
        float point = curDistance / totalDistance;
    }

    /// <summary>
    /// The achievement text reads "cleared /  total". A high score of "-" is shown as it is, and
    /// any other value is parsed as a long and formatted with separators, so it must be numeric or
    /// long.Parse throws.
    /// </summary>
    private void InfoInit()
    {
        int questCount = QuestTableMgr.instance.GetQuestListByEpisode(PlayerData.instance.CurEpisodeID).Count;
        int questClearCount = QuestTableMgr.instance.GetQuestClearCountByEpisode(PlayerData.instance.CurEpisodeID);
        sp_txt_AchievementCount.text = questClearCount.ToString() + " /  " + questCount;

        string highscore = PlayerData.instance.GetMyEpisodeBestScore(PlayerData.instance.CurEpisodeID);
        sp_txt_HighscoreCount.text = highscore != "-" ? string.Format("{0:#,##0}", (long.Parse(highscore))) : "-";


        // Episodes 13 to 16 share the "Lobby_ep13" background, and all other episodes use their
        // own number.
        int spriteEpNum = PlayerData.instance.CurEpisodeID;
        if (PlayerData.instance.CurEpisodeID >= 13 && PlayerData.instance.CurEpisodeID <= 16)
        {
            spriteEpNum = 13;
        }
        sp_img_lobbyEpisodeBg.sprite = DataMgr.instance.GetSprite("Lobby_ep" + spriteEpNum);

        EpisodeInfo episodeInfo = EpisodeTableMgr.instance.GetCurEpisodeInfo();

        // Each recommended item shows its Icon sprite with the "nr" suffix. Its image is hidden
        // when the item table has no row for the ID.
        ItemInfo item1Info = ItemTableMgr.instance.GetItemData(episodeInfo.Recommend1);
        ItemInfo item2Info = ItemTableMgr.instance.GetItemData(episodeInfo.Recommend2);

        if (item1Info != null)
        {
            sp_img_recommend.sprite = DataMgr.instance.GetSprite(item1Info.Icon + "nr");
            if (!sp_img_recommend.gameObject.activeSelf)
            {
                sp_img_recommend.gameObject.SetActive(true);
            }
        }
        else
        {
            sp_img_recommend.gameObject.SetActive(false);
        }

        if (item2Info != null)
        {
            sp_img_recommend2.sprite = DataMgr.instance.GetSprite(item2Info.Icon + "nr");
            if (!sp_img_recommend2.gameObject.activeSelf)
            {
                sp_img_recommend2.gameObject.SetActive(true);
            }
        }
        else
        {
            sp_img_recommend2.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Cash and coin use thousands separators. With a free-heart coupon, the free background is
    /// shown and the countdown is enabled. Otherwise the shown stamina is capped at
    /// RechargeableMaxStamina and the count reads "MAX", or " + extra" when stamina is above the
    /// cap. Below the cap the recharge countdown is enabled. Example with a cap of 5: stamina 7
    /// shows "5" and " + 2", stamina 5 shows "5" and "MAX", and stamina 3 shows "3" with a running
    /// timer.
    /// </summary>
    private void SetUserTopInfo()
    {
        sp_txt_cash.text = string.Format("{0:#,##0}", PlayerData.instance.Cash);
        sp_txt_coin.text = string.Format("{0:#,##0}", PlayerData.instance.Coin);
        sp_txt_playerlevel.text = LocalizationMgr.GetMessage(10100, PlayerData.instance.PlayerLevel);

        if (PlayerData.instance.UseFreeHeartCoupon)
        {
            sp_obj_HeartBg.SetActive(false);
            sp_obj_HeartBg_Free.SetActive(true);
            staminaOnCoolTime = true;
        }
        else
        {
            sp_obj_HeartBg_Free.SetActive(false);
            sp_obj_HeartBg.SetActive(true);
            staminaOnCoolTime = false;
            if (PlayerData.instance.Stamina < ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"))
            {
                sp_txt_stamina.text = PlayerData.instance.Stamina.ToString();
            }
            else
            {
                sp_txt_stamina.text = ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina").ToString();
                sp_txt_staminaCount.text = "MAX";
            }

            if (PlayerData.instance.Stamina >= ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"))
            {
                int maxOver = PlayerData.instance.Stamina - ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina");
                if (maxOver > 0)
                {
                    sp_txt_staminaCount.text = " + " + maxOver.ToString();
                }
            }
            else
            {
                staminaOnCoolTime = true;
            }
        }
    }

    /// <summary>
    /// Only SetUserTopInfo changes this flag. loop reads it to decide whether to update the stamina
    /// timer text.
    /// </summary>
    bool staminaOnCoolTime = false;
    TimeSpan remainTime;
    /// <summary>
    /// With a free coupon, the text shows whole hours and two-digit minutes until
    /// m_StaminaFreeEndTime, so 26 h 5 min reads "26 : 05". Without a coupon, the config value
    /// UseStaminaRefreshUTCTime decides whether the main lobby's text is copied or the time left is
    /// computed from newStaminaRemainTime.
    /// </summary>
    public override void loop()
    {
        base.loop();

        if (staminaOnCoolTime)
        {
            if (PlayerData.instance.UseFreeHeartCoupon)
            {
                remainTime = PlayerData.instance.m_StaminaFreeEndTime - DateTime.UtcNow;
                sp_txt_staminaFree.text = string.Format("{0} : {1}", (int)remainTime.TotalHours, string.Format("{0:00}", remainTime.Minutes));
            }
            else
            {
                if (ConfigTableMgr.instance.GetConfigData("UseStaminaRefreshUTCTime") == 0)
                {
                    sp_txt_staminaCount.text = StageLobby.instance.sp_txt_staminaCount.text;
                }
                else
                {
                    remainTime = StageLobby.instance.newStaminaRemainTime - DateTime.UtcNow;
                    sp_txt_staminaCount.text = StageLobby.instance.GetNewStaminaRemainTime(remainTime);
                }
            }
        }

        // The remaining time picks its message by size: under a minute shows seconds, under a day
        // shows hours and minutes, and anything longer shows days and hours. Example: 1 day 3 h 20
        // min passes 1 and 3 to message 10608.
        if (rankRemainTime > PlayerData.instance.m_ServerDateTime)
        {
            TimeSpan remain = rankRemainTime - DateTime.UtcNow;
            int remainHour = remain.Hours;
            int remainMin = remain.Minutes;
            int days = remain.Days;
            int seconds = remain.Seconds;

            if (remain.TotalMinutes < 1)
            {
                sp_txt_DailyRemainTime.text = LocalizationMgr.GetMessage(10610, seconds);
            }
            else if (remain.TotalDays < 1)
            {
                sp_txt_DailyRemainTime.text = LocalizationMgr.GetMessage(10609, remainHour, remainMin);
            }
            else
            {
                sp_txt_DailyRemainTime.text = LocalizationMgr.GetMessage(10608, days, remainHour);
            }
        }
    }

    /// <summary>
    /// The episode counts as open when every quest in OpenCondition found in the quest table has
    /// reached its postcondition value, and the last episode always counts as open. A locked
    /// episode whose score has not passed CumulativeScore1 measures against that target and shows
    /// the key icon. Any other case measures against CumulativeScore2 with the reward item.
    /// Example: locked, score 3000, target 5000 gives "3,000/5,000" and a fill of 0.6.
    /// </summary>
    private void SetAccumulatedScore()
    {
        int myAccumulatedScore = PlayerData.instance.GetMyEpisodeAccumulatedScore(PlayerData.instance.CurEpisodeID);
        EpisodeInfo episode = EpisodeTableMgr.instance.GetCurEpisodeInfo();

        float gaugePercent = 0;
        bool open = true;
        for (int i = 0; i < episode.OpenCondition.Length; ++i)
        {
            QuestInfo info = QuestTableMgr.instance.GetQuestInfo(episode.OpenCondition[i]);
            if (info != null)
            {
                PlayerData.UserQuest quest = PlayerData.instance.GetQuestData(info.Id);
                if (quest == null || quest.Value < info.Postcondition.Value)
                {
                    open = false;
                    break;
                }
            }
        }

        if (EpisodeTableMgr.instance.IsLastEpisode())
        {
            open = true;
        }
        
        if (episode.CumulativeScore1 >= myAccumulatedScore && !open)
        {           
            sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myAccumulatedScore, episode.CumulativeScore1);
            gaugePercent = (float)myAccumulatedScore / (float)episode.CumulativeScore1;

            sp_img_CharImg.sprite = DataMgr.instance.GetSprite("icon_EposodeKey");
            sp_img_CharPiece.enabled = false;
            sp_txt_TooltipRewardName.text = LocalizationMgr.GetMessage(11114);
            sp_txt_rewardCount.gameObject.SetActive(false);
        }
        else
        {
            ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(episode.RewardItemId);
            // The shown score is capped at the target, but the ratio is not. Example: score 12000
            // against a target of 10000 shows "10,000/10,000" with a ratio of 1.2, which still
            // counts as full below.
            sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myAccumulatedScore <= episode.CumulativeScore2 ? myAccumulatedScore : episode.CumulativeScore2, episode.CumulativeScore2);
            gaugePercent = (float)myAccumulatedScore / (float)episode.CumulativeScore2;
            sp_img_CharImg.sprite = DataMgr.instance.GetSprite(itemInfo.Icon);
            sp_txt_rewardCount.text = "x" + episode.RewardAmount.ToString();
            sp_txt_rewardCount.gameObject.SetActive(true);
            sp_img_CharPiece.enabled = true;
            sp_txt_TooltipRewardName.text = itemInfo.Name;
        }

        sp_img_Gage.fillAmount = gaugePercent;

        // A full gauge plays the gauge and reward button animations. Otherwise both are stopped
        // and both images are set back to white.
        if (gaugePercent >= 1)
        {
            ScoreMaxAnim.Play("scoreMax");
            ScoreMaxRewardBtnAnim.Play("rewardBtn_open");
        }
        else
        {
            ScoreMaxAnim.Stop();
            ScoreMaxRewardBtnAnim.Stop();

            sp_img_ButtonReward.color = Color.white;
            sp_img_Gage.color = Color.white;
        }
    }

    /// <summary>
    /// Rewards fill the slots by index and the extra slots are hidden. Example: 4 slots and 2 best
    /// rewards show slots 0 and 1 and hide slots 2 and 3.
    /// </summary>
    private void SetBestReward()
    {
        EpisodeInfo episodeInfo = EpisodeTableMgr.instance.GetEpisodeInfo(PlayerData.instance.CurEpisodeID);
        for (int i = 0; i < listRewardItem.Count; ++i)
        {
            if (i < episodeInfo.BestRewardItem.Length)
            {
                ItemInfo itemInfo = ItemTableMgr.instance.GetItemData(episodeInfo.BestRewardItem[i]);
                listRewardItem[i].setInfo(itemInfo);
                listRewardItem[i].gameObject.SetActive(true);
            }
            else
            {
                listRewardItem[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Skipped for gold and BMO episodes. The three rows are reset to defaults before the request,
    /// so they show placeholders until the server answers.
    /// </summary>
    private void SetRankInfo()
    {
        if (PlayerData.instance.IsGoldEpisode || PlayerData.instance.IsBMOEpisode)
        {
            return;
        }

        SetRankUI(null, null, null, null, null);

        PlayerDataMgr.instance.GetViewEpisodeRank(PlayerData.instance.CurEpisodeID, (Packet p, bool success) =>
        {
            EpisodeRankData result = p as EpisodeRankData;
            // refreshtime_d is treated as seconds from the server time. It feeds the daily
            // countdown in loop.
            rankRemainTime = PlayerData.instance.m_ServerDateTime.AddSeconds(result.refreshtime_d);
            if (result.ranklist != null)
            {
                for (int i = 0; i < result.ranklist.Length; ++i)
                {
                    FriendInfo info = result.ranklist[i];

                    // Entries ranked 1, 2 and 3 fill the matching row on screen.
                    switch (info.r)
                    {
                        case 1:
                            SetRankUI(info, sp_txt_name1, sp_img_char1, sp_img_flag1, sp_txt_score1);
                            break;
                        case 2:
                            SetRankUI(info, sp_txt_name2, sp_img_char2, sp_img_flag2, sp_txt_score2);
                            break;
                        case 3:
                            SetRankUI(info, sp_txt_name3, sp_img_char3, sp_img_flag3, sp_txt_score3);
                            break;
                        default:
                            SetRankUI(null, null, null, null, null);
                            break;
						}
                }
            }
            else
            {
                SetRankUI(null, null, null, null, null);
            }

            // The player's own row uses the local nickname, the current character's icon and the
            // flag for m_CountryCode, falling back to "flag_NoFlag", with the score from the
            // server. rank arrives as a string and is parsed as an int. Ranks 1 to 3 show a medal,
            // and any other rank hides it.
            if (result.my_rank != null )
            {
                sp_txt_name4.text = PlayerData.instance.m_NickName;
                sp_img_char4.sprite = DataMgr.instance.GetSprite(string.Format("{0}{1}", ItemTableMgr.instance.GetItemData(PlayerData.instance.GetCurCharacterID()).Icon, "nr"));
                string resName = string.Empty;
                if (StringConfigTableMgr.instance.TryGetStringConfigData(string.Format("flag_{0}", PlayerData.instance.m_CountryCode), out resName))
                {
                    sp_img_flag4.sprite = DataMgr.instance.GetSprite(resName);
                }
                else
                {
                    sp_img_flag4.sprite = DataMgr.instance.GetSprite("flag_NoFlag");
                }

                sp_txt_score4.text = string.Format("{0:#,##0}", result.my_rank.score);

                switch (int.Parse(result.my_rank.rank))
                {
                    case 1:
                        sp_img_myMedal.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("RankingMedalGold"));
                        sp_img_myMedal.gameObject.SetActive(true);
                        break;
                    case 2:
                        sp_img_myMedal.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("RankingMedalSilver"));
                        sp_img_myMedal.gameObject.SetActive(true);
                        break;
                    case 3:
                        sp_img_myMedal.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("RankingMedalBronze"));
                        sp_img_myMedal.gameObject.SetActive(true);
                        break;
                    default:
                        sp_img_myMedal.gameObject.SetActive(false);
                        break;
                }
            }
        });
    }

    /// <summary>
    /// With null info, all three top rows get "-", the default flag, character 101's icon and a
    /// score of "0", and the other arguments are ignored. Otherwise only the given row is filled.
    /// Its flag comes from the config key "flag_" plus the country code, falling back to the
    /// default flag.
    /// </summary>
    private void SetRankUI(FriendInfo info, Text name, Image charIcon, Image flagIcon, Text score)
    {
        Sprite defIcon = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData("flag_NoFlag"));
        Sprite defCharIcon = DataMgr.instance.GetSprite(string.Format("{0}{1}", ItemTableMgr.instance.GetItemData(101).Icon, "nr"));
        if (info == null)
        {
            sp_txt_name1.text = "-";
            sp_img_flag1.sprite = defIcon;
            sp_img_char1.sprite = defCharIcon;
            sp_txt_score1.text = "0";

            sp_txt_name2.text = "-";
            sp_img_flag2.sprite = defIcon;
            sp_img_char2.sprite = defCharIcon;
            sp_txt_score2.text = "0";

            sp_txt_name3.text = "-";
            sp_img_flag3.sprite = defIcon;
            sp_img_char3.sprite = defCharIcon;
            sp_txt_score3.text = "0";
            return;
        }

		name.text = info.n;
		charIcon.sprite = DataMgr.instance.GetSprite(string.Format("{0}{1}", ItemTableMgr.instance.GetItemData(info.i).Icon, "nr"));
		string resName = string.Empty;
		if (StringConfigTableMgr.instance.TryGetStringConfigData(string.Format("flag_{0}", info.cc), out resName))
		{
			flagIcon.sprite = DataMgr.instance.GetSprite(resName);
		}
		else
		{
			flagIcon.sprite = defIcon;
		}

		score.text = string.Format("{0:#,##0}", info.bs);
	}

    /// <summary>
    /// Skipped for gold and BMO episodes. The request uses the ranking type set in init, and the
    /// callback ignores its success flag.
    /// </summary>
    private void AlarmControll()
    {
        if (PlayerData.instance.IsGoldEpisode || PlayerData.instance.IsBMOEpisode)
        {
            return;
        }

        PlayerDataMgr.instance.GetRankingList(PlayerData.instance.CurEpisodeID, PlayerData.instance.m_CurRankingType, (p, s) =>
        {
            // The exclamation mark appears when any one of the four weekly or daily, total or
            // friend reward flags equals "N".
            bool isAble = PlayerData.instance.m_AbleWeeklyTotalRankReward == "N" ||
                 PlayerData.instance.m_AbleWeeklyFriendRankReward == "N" ||
                 PlayerData.instance.m_AbleDailyTotalRankReward == "N" ||
                 PlayerData.instance.m_AbleDailyFriendRankReward == "N" ? true : false;
            sp_obj_ExclamMark.SetActive(isAble);
        }, 0);
    }
}
