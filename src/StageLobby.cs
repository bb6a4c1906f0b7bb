/*
 * Runs the lobby stage: it builds and refreshes the main screen UI, routes button clicks by
 * GameObject name to popups through StageMgr, and queues the popups shown on entry. init caches UI
 * references through LobbyInit and flags startup popups through CheckOpenPopup. Each
 * OnStageActivated asks the server for lobby data in EnterLobby and applies it to the stamina,
 * membership and flag panels. loop calls loop_manageToOpenPopup, which opens at most one queued
 * popup at a time using the enumOpenPopupStep fields, while Update refreshes the beginner, special
 * shop and heart timers every frame. Relay character choices are compared against the
 * OldChoiceCharacterIDs snapshot before ChoiceCharacter sends them, and public handlers (frames,
 * grades, descriptions, text wrapping) are reachable through the static instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TangentFramework;
using TangentFramework.HttpNetwork;
using System.Text;

/// <summary>
/// Implements IListener so ListenerManager, which init registers with, can deliver named events to
/// HandleEvent; init also stores this object in the static instance.
/// </summary>
public class StageLobby : Stage, IListener
{
    public const string stageObjectName = "StageLobby";
    /// <summary>
    /// Two dia images found under sp_obj_DiaAnim in LobbyInit; the second always copies the first
    /// one's sprite, which comes from the item table entry named by the Adreward_Item_Global config
    /// value.
    /// </summary>
    private Image adRewardIcon0, adRewardIcon1;

    /// <summary>
    /// Which of the three relay slots the tag selection UI is editing; ActiveTagUIMode sets it from
    /// the name of the button that opened the UI.
    /// </summary>
    public enum SelectTagCharacter
    {
        Runner1,
        Runner2,
        Runner3,
    }

    /// <summary>
    /// Slot chosen by the last ActiveTagUIMode(true, ...) call; it is not reset when the UI closes.
    /// </summary>
    public SelectTagCharacter m_NowSelectTagCharacter;

    /// <summary>
    /// The sp_ properties are used here as already bound UI references; this class only reassigns
    /// the scroll buttons and the mail and friend alarms, in SetButtonGoogleAndFacebook and
    /// SetButtonFacebookOFF.
    /// </summary>
    public Text sp_txt_cash { get; set; }
    public Text sp_txt_coin { get; set; }
    public Text sp_txt_stamina { get; set; }
    public Text sp_txt_staminaCount { get; set; }
    public Text sp_txt_playerlevel { get; set; }
    public GameObject sp_obj_ButtonList { get; set; }
    public GameObject sp_obj_RightAlarm { get; set; }
    public GameObject sp_obj_MailAlarm { get; set; }
    public GameObject sp_obj_FriendsAlarm { get; set; }
    public GameObject sp_obj_MailAlarm_Google { get; set; }
    public GameObject sp_obj_FriendsAlarm_Google { get; set; }
    public GameObject sp_obj_QuestAlarm { get; set; }
    public GameObject sp_obj_CharacterAlarm { get; set; }
    public GameObject sp_obj_TreasureAlarm { get; set; }
    public GameObject sp_obj_ItemAlarm { get; set; }
    public GameObject sp_obj_ShopAlarm { get; set; }
    public GameObject sp_obj_GuideAlarm { get; set; }
	public GameObject sp_obj_GuideOn { get; set; }
    public Text sp_txt_EpisordId { get; set; }
    public GameObject sp_obj_InviteBtn { get; set; }
    public Text sp_txt_FriendsInviteTitle { get; set; }
    public GameObject sp_obj_ScrollUpBtnObj { get; set; }
    public GameObject sp_obj_ScrollDownBtnObj { get; set; }
    public GameObject sp_obj_Snail { get; set; }
    public GameObject sp_obj_Candle { get; set; }
    public GameObject sp_obj_ScrollUpBtnObj_Google { get; set; }
    public GameObject sp_obj_ScrollDownBtnObj_Google { get; set; }
    public GameObject sp_obj_RightObj { get; set; }
    public GameObject sp_obj_RightObj_Google { get; set; }
    public GameObject sp_obj_ScrollUpBtnObj_facebook { get; set; }
    public GameObject sp_obj_ScrollDownBtnObj_facebook { get; set; }
    public GameObject sp_obj_TagUIMode { get; set; }
    public GameObject sp_obj_MailAlarm_facebook { get; set; }
    public GameObject sp_obj_FriendsAlarm_facebook { get; set; }
    public GameObject sp_obj_RightObj_facebook_off { get; set; }
    public GameObject sp_obj_ScrollUpBtnObj_facebook_ios { get; set; }
    public GameObject sp_obj_ScrollDownBtnObj_facebook_ios { get; set; }
    public GameObject sp_obj_MailAlarm_facebook_ios { get; set; }
    public GameObject sp_obj_FriendsAlarm_facebook_ios { get; set; }
    public GameObject sp_obj_RightObj_facebook_off_ios { get; set; }
    public GameObject sp_obj_EventAnim { get; set; }

    public GameObject sp_obj_SelectCharacterUI { get; set; }
    public GameObject sp_obj_CharHolder { get; set; }
    public Image sp_img_EmptyRun3 { get; set; }
    public Image sp_img_EmptyRun2 { get; set; }
    public GameObject sp_obj_TagCharDelete2 { get; set; }
    public GameObject sp_obj_TagCharDelete3 { get; set; }
    public Image sp_img_TagPlusBtnObj2 { get; set; }
    public Image sp_img_TagPlusBtnObj3 { get; set; }
    public GameObject sp_obj_Arrow01 { get; set; }
    public GameObject sp_obj_Arrow02 { get; set; }
    public GameObject sp_obj_Arrow03 { get; set; }
    public Button sp_btn_CashPlusBtn { get; set; }


    public Image sp_img_GuideIcon { get; set; }
    public Image sp_img_EventIcon { get; set; }

    public GameObject sp_obj_LockRealy2 { get; set; }
    public GameObject sp_obj_LockRealy3 { get; set; }
    public Text sp_txt_LockRealyText2 { get; set; }
    public Text sp_txt_LockRealyText3 { get; set; }

    public Image sp_img_Flag { get; set; }
    public Text sp_txt_GoldNumber { get; set; }
    public Text sp_txt_SilverNumber { get; set; }
    public Text sp_txt_BronzeNumber { get; set; }
    public GameObject sp_obj_ChooseBox02 { get; set; }
    public GameObject sp_obj_ChooseBox03 { get; set; }
    public GameObject sp_obj_GuideDia { get; set; }
    public Image sp_img_Image_LobbyBg { get; set; }
    public Text sp_txt_ChooseText01 { get; set; }
    public Text sp_txt_ChooseText02 { get; set; }
    public Text sp_txt_Reachtext02 { get; set; }
    public Text sp_txt_Reachtext03 { get; set; }
    public GameObject sp_obj_AdReward { get; set; }
    public Text sp_txt_AdrewardTitle { get; set; }
    public GameObject sp_obj_AdRewardTime { get; set; }
    public Text sp_txt_AdRewardCoolTime { get; set; }
    public Text sp_txt_AdRewardDiaCount { get; set; }
    public Button sp_btn_AdReward { get; set; }
    public GameObject sp_obj_DiaAnim { get; set; }
    public GameObject sp_obj_AdRewardBoxOpen { get; set; }
    public GameObject sp_obj_AdRewardBox { get; set; }

    /// <summary>
    /// Set in init, so it is null until the lobby has been initialised at least once.
    /// </summary>
    public static StageLobby instance { get; set; }
    public GameObject sp_obj_HeartBg { get; set; }
    public GameObject sp_obj_HeartBg_Free { get; set; }
    public Text sp_txt_staminaFree { get; set; }
    public GameObject sp_obj_MembershipIcon { get; set; }
    public Text sp_txt_MembershipIconDay { get; set; }
    public GameObject sp_obj_MembershipRemainDay { get; set; }
    public Text sp_txt_MembershipRemainDay { get; set; }
    public GameObject sp_obj_SpecialShopIcon { get; set; }
    public Text sp_txt_SpecialShopPeriod { get; set; }
    public GameObject sp_obj_BeginnerIcon { get; set; }
    public Text sp_txt_BeginnerPeriod { get; set; }

    public GameObject sp_obj_LobbyOn { get; set; }
    public GameObject sp_obj_LobbyOff { get; set; }
    public GameObject sp_obj_QuestOn { get; set; }
    public GameObject sp_obj_QuestOff { get; set; }
    public GameObject sp_obj_CharacterOn { get; set; }
    public GameObject sp_obj_CharacterOff { get; set; }
    public GameObject sp_obj_TreasureOn { get; set; }
    public GameObject sp_obj_TreasureOff { get; set; }
    public GameObject sp_obj_ItemOn { get; set; }
    public GameObject sp_obj_ItemOff { get; set; }
    public GameObject sp_obj_ShopOn { get; set; }
    public GameObject sp_obj_ShopOff { get; set; }

    /// <summary>
    /// Subscribers to m_CloseLobbyPopup run before each bottom-bar tab switch in OnBtnClickEvent,
    /// each time only when the delegate is non-null.
    /// </summary>
    public delegate void CloaseLobbyPopup();
    public static CloaseLobbyPopup m_CloseLobbyPopup;

    //평가이벤트에 들어가는 웹뷰 클릭전까지 
    List<string> ReViewEventWebViewURL = new List<string>();

	/// <summary>
	/// Local-clock moment when the next heart refills, computed in StaminaCountAdd as m_StaminaTime
	/// plus StaminaChargingTime minutes; SetHeartInfo reads it only when UseStaminaRefreshUTCTime
	/// is 0.
	/// </summary>
	private DateTime SteminaTotalTime; //하트 
	/// <summary>
	/// Set to the remaining seconds the first time the local countdown runs in SetHeartInfo, and
	/// reset to 0 in StaminaCountAdd so the next countdown captures it again.
	/// </summary>
	private double OldTime = 0f; //하트    
	/// <summary>
	/// Cache of instantiated effects by name; GetEffect_NeedToCommonEffect_Handler fills it once
	/// per name and returns the cached object on later calls.
	/// </summary>
	private Dictionary<string, GameObject> m_CommonEffect = new Dictionary<string, GameObject>();
	/// <summary>
	/// Maps notice type names to alarm objects; SetNotice fills it and the whole dictionary is
	/// passed to UINotificationMgr.m_SetNoticeOn_Handler.
	/// </summary>
	public Dictionary<string, GameObject> m_NoticeDic = new Dictionary<string, GameObject>();

	/// <summary>
	/// Max only bounds the loop in UpDateUserLobbyInfo, so every value before it gets a
	/// SetLobbyEventIcon call.
	/// </summary>
	public enum EventIconType
	{
		Guide,
		Review,
		Max
	}

	/// <summary>
	/// List item pool reused by CreateListItem; items are added only when the owned character count
	/// exceeds the pool size.
	/// </summary>
	private ListItemManager<ListItemSetMyCharacter> m_CharacterList = new ListItemManager<ListItemSetMyCharacter>();

	CharacterVoiceMgr CharacterVoice = new CharacterVoiceMgr();

	/// <summary>
	/// Filled in LobbyInit with the guide and review icons; SetLobbyEventIcon skips any type not
	/// present here.
	/// </summary>
	Dictionary<EventIconType, Image> m_EventIcon = new Dictionary<EventIconType, Image>();

	//리스트 첵 무조건 true 등록
	List<int> OldChoiceCharacterIDs = new List<int>();

	//메인 보디들 
	public Dictionary<string, List<GameObject>> lobbyBottonIconList = new Dictionary<string, List<GameObject>>();

	//open popup 
	public enum enumOpenPopupStep
	{
		NeedToOpen,
		Opening,
		Closed
	}
	/// <summary>
	/// Each popup step moves Closed to NeedToOpen in CheckOpenPopup or CheckEvolveCompleteBuddy, to
	/// Opening in loop_manageToOpenPopup, and back to Closed in the popup's result callback.
	/// </summary>
	public enumOpenPopupStep popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageAttendance = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageNewbieAttendance = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageWebView = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageImageNotice = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageEventBM = enumOpenPopupStep.Closed;
	public enumOpenPopupStep popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Closed;

	/// <summary>
	/// Both fonts are captured lazily on the first SetTitleFont call and reused afterwards.
	/// </summary>
	private Font EngTiTleFont;
	private Font KoreanTitleFont;

	private Animator SnailAnim;
	private Animator CandleAnim;
	private Animator RightBtnAnim;
	private Animator TagUIModeAnim;

	private float SnailAnimCount = 0f;
	private float CandleAnimCount = 0f;

	//튜토리얼 종료후 팝업 등록
	public bool didFinishToCheckOpenPopup = false;
	/// <summary>
	/// Static so the TutorialEnd event and EnterLobby share it; while true EnterLobby skips the
	/// evolve-complete check, and loop_manageToOpenPopup clears it once its checked steps are all
	/// closed.
	/// </summary>
	public static bool tutorialEnd = false;

    /// <summary>
    /// While either stamina flag is set, Update calls SetHeartInfo(true) every frame to redraw the
    /// countdowns.
    /// </summary>
    public bool SteminaOnCoolTime = false;
    public bool UseStaminaFree = false;
	/// <summary>
	/// True once CandleRandomAnimPlay has scheduled its next run, so UpDateUserLobbyInfo does not
	/// start extra candle and snail Invoke chains.
	/// </summary>
	bool AnimCheck = false;

	UnityEngine.UI.GridLayoutGroup BottomButtonGroup;

	/// <summary>
	/// Id of the event quest last found by SetLobbyEventIcon for the review icon.
	/// </summary>
	int NowEventQuestId = 0;
	/// <summary>
	/// Found by name in LobbyInit; OpenUserBevaior hides it for every popup except
	/// StageSetCharacter.
	/// </summary>
	public GameObject m_FowardUI;
    /// <summary>
    /// Parent object created in LobbyInit for every effect cached in m_CommonEffect.
    /// </summary>
    GameObject commoneffectParent;
    bool ActiveCharacter;

	/// <summary>
	/// While true, GetRunnernumber treats the character shown by Active_CharacterController as
	/// runner 1 instead of the saved current character.
	/// </summary>
	public bool IsOnTagUiMode = false;
	public bool ChangeTagCharacter;

    public bool UpgradeCharacter;

	//버튼 누른다음에 클릭 방식으로 팝업창 오픈하는지에 대한 여부
	public bool popupopenBtnClick;

    /// <summary>
    /// Consumed by StopEnterLobby, which clears it the first time it sees it set.
    /// </summary>
    public bool quitPopupOpen = false;
    public bool inGameReady;
    /// <summary>
    /// Set by SetLobbyEventIcon when all guide quests are done and read on the next
    /// OnStageActivated.
    /// </summary>
    bool didCompleteGuideQuest = false;

    public GameObject camera_displayedCharacter;
    private GameObject displayedCharacterParent;
    /// <summary>
    /// Server time plus the refreshtime seconds from the lobby packet; in UTC refresh mode the
    /// heart countdown is measured against it.
    /// </summary>
    public DateTime newStaminaRemainTime;

    public GameObject crossPromotionBalloon;

    /// <summary>
    /// Buddy passed to the evolve-complete popup; only the first buddy of a list is kept, and only
    /// while none is pending.
    /// </summary>
    CustomNetwork.Buddyinfo buddyInfo;

    /// <summary>
    /// Any event name containing changeStatus redraws the top bar; TutorialEnd marks the tutorial
    /// finished and queues the startup popups. The method returns true for every event, handled or
    /// not.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Contains("changeStatus"))
        {
            SetUserTopInfo();
        }
        else if (eventName == "TutorialEnd")
        {
            tutorialEnd = true;
            CheckOpenPopup();
        }
        return true;
    }

    /// <summary>
    /// Runs once when the stage is built. LobbyInit must come before the scroll calls because it
    /// assigns RightBtnAnim and repoints the scroll buttons, and FirstSetLobbyIcons uses
    /// Dictionary.Add, which throws on a repeated key, so a second init on the same object would
    /// fail.
    /// </summary>
    public override void init()
	{
        // The three ad cooldowns are copied from config into AdManager on every init.
        AdManager.adCooltimeInSec_1 = ConfigTableMgr.instance.GetConfigData("Adreward_Time_Global"); //공짜 다이아
        AdManager.adCooltimeInSec_3 = ConfigTableMgr.instance.GetConfigData("Adreward_Time_Global_2"); //비디오 무료 충전
        AdManager.adCooltimeInSec_4 = ConfigTableMgr.instance.GetConfigData("Adreward_Time_Global_3"); //보물상자 보상
        Application.runInBackground = true;
		instance = this;
		CharacterVoice.Init();
		ListenerManager.instance.AddListener(this);
		// The cash plus button works only when payments are enabled and the build type is not
		// Korea_CultureLand.
		sp_btn_CashPlusBtn.interactable = (GameDefine.isAbleToPay && (GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand) ? true : false);
		LobbyInit();
		SetUserTopInfo();
		// With a tutorial running, the startup popups wait until the TutorialEnd event calls
		// CheckOpenPopup.
		if (TutorialMgr.instance.GetCurTutorialInfo() == null)
		{
			CheckOpenPopup();
		}

		// The right panel starts scrolled down with the up arrow shown.
		PlayAnim_RightBtnsScrollDown();
		ActiveRightScrollArrowBtn(true);
		SetActiveDeletBtn();

		SetAdvertisementIcon(false);

		// Beginner is 0 (no icon) once the player has reached the activation level and the package
		// button flag is not set. Otherwise it is 1, and a new player's offer, never set before,
		// begins at this first entry and runs for BeginnerPackageDays.
		if ((PlayerData.instance.PlayerLevel >= ConfigTableMgr.instance.GetConfigData("BeginnerPackageActiveTeamLevel"))
			&& (UTIL.PreGetIntWithDecrypt("BeginnerPackageBtn", 0) <= 0))
		{
			UTIL.PreSetIntWithEncrypt("Beginner", 0);
		}
		else
		{
			UTIL.PreSetIntWithEncrypt("Beginner", 1);
			if (!PlayerPrefs.HasKey("BeginnerPackageBtn"))
			{
				UTIL.PreSetIntWithEncrypt("BeginnerPackageBtn", 1);
				// The start time is saved only on the very first entry, so later entries do not
				// restart the countdown; SetBeginnerMenu reads it back with Convert.ToDateTime.
				UTIL.PreSetStringWithEncrypt("BeginnerStartTime", DateTime.UtcNow.ToString());
			}
		}

		//@ attendacne
		UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ReachCount_Attendance
			, PlayerData.instance.m_AttendanceReceiveRewardCount);

		//@ achievement check - new
		AchievementTableMgr.instance.CheckAchieveMentComplete();
        // Registers the bottom-bar On/Off pairs and hides the event, membership, special shop and
        // beginner icons until later code decides to show them.
        FirstSetLobbyIcons();
    }

	/// <summary>
	/// Unloads assets no longer referenced and then forces a garbage collection; nothing in this
	/// class calls it.
	/// </summary>
	public void CleanUpResources()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Runs each time the lobby becomes the active stage, after init on the first time.
	/// </summary>
	public override void OnStageActivated()
	{
        SoundMgr.PlayBGM("Lobby");
        if (sp_obj_SelectCharacterUI.activeSelf)
        {
            // Closing with a non-empty name makes ActiveTagUIMode commit the pending relay choice
            // through ChoiceCharacter.
            ActiveTagUIMode(false, "selectuiclose");
        }

        ActiveCharacter = false;
        // Vector3.zero also selects the (0, 180, 0) rotation in
        // setPosition_displayedCharacterParent_Handler, the plain lobby pose.
        setPosition_displayedCharacterParent_Handler(Vector3.zero);
        SetActiveDeletBtn();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false); //로비킬때 실행

        SetHeartInfo(false);
        // Shows "G" once the current episode id reaches the gold map start id; otherwise the
        // episode id itself, e.g. 7 shows "7".
        sp_txt_EpisordId.text = (PlayerData.instance.CurEpisodeID >= EpisodeTableMgr.instance.GetGoldMapStartID()) ? "G" : "" + PlayerData.instance.CurEpisodeID;
        Input.multiTouchEnabled = false;

        SetAdIcon();
        if (didCompleteGuideQuest == false)
            SetAdvertisementIcon(false);
        else
            SetAdvertisementIcon(true);

        // Server refresh comes last, after the local UI is already drawn from cached data.
        EnterLobby();

        InGameRootController.SetActiveRoot(false);
    }

    /// <summary>
    /// Requests lobby info from the server unless StopEnterLobby decides a local refresh is enough.
    /// The loading indicator is switched off at the end of the success branch.
    /// </summary>
    void EnterLobby()
    {
        if (StopEnterLobby())
            return;
        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
        PlayerDataMgr.instance.EnterLobby((Packet p, bool success) =>
        {
            if (success)
            {
                UpDateUserLobbyInfo();

                // A packet of another type makes info null and skips the buddy, membership and
                // flag updates, while the guide quest check below still runs.
                CustomNetwork.LobbyInfo info = p as CustomNetwork.LobbyInfo;
                if (info != null)
                {
                    // The evolve-complete popup is queued only outside the tutorial and only when
                    // no TutorialEnd event has set tutorialEnd.
                    if (info.buddyList != null && TutorialMgr.instance.GetCurTutorialInfo() == null && tutorialEnd == false)
                    {
                        //build up 시 팝업을 띄우지 않음.
                        CheckEvolveCompleteBuddy(info.buddyList);
                    }
                    if (info != null)
                    {
                        // refreshtime is a count of seconds added to the server clock, e.g. 300
                        // gives a refill five minutes after the server time.
                        this.newStaminaRemainTime = PlayerData.instance.m_ServerDateTime.AddSeconds(info.refreshtime);
                        //광고 제거 권 적용
                        if ((ConfigTableMgr.instance.GetConfigData("UseMembership") == 1) && (info.membership != null))
                        {
                            if (info.membership.membership.Equals("N"))
                            {
                                PlayerData.instance.m_IsAdFree = false;
                                sp_txt_MembershipIconDay.text = ConfigTableMgr.instance.GetConfigData("MembershipDays").ToString();
                                sp_obj_MembershipRemainDay.SetActive(false);
                                if (ConfigTableMgr.instance.GetConfigData("UseMembershipLobbyIcon") == 1)
                                    sp_obj_MembershipIcon.SetActive(true);
                            }
                            else if (info.membership.membership.Equals("Y"))
                            {
                                PlayerData.instance.m_IsAdFree = true;
                                // e.g. membership_count 3 and MembershipDays 30 give "3/30Days".
                                sp_txt_MembershipRemainDay.text = info.membership.membership_count.ToString() + "/" + ConfigTableMgr.instance.GetConfigData("MembershipDays").ToString() + "Days";
                                sp_obj_MembershipRemainDay.SetActive(true);
                                sp_obj_MembershipIcon.SetActive(false);
                            }
                            else
                            {
                                PlayerData.instance.m_IsAdFree = false;
                                sp_obj_MembershipRemainDay.SetActive(false);
                                sp_obj_MembershipIcon.SetActive(false);
                            }
                        }
                        // Set true on every successful entry; SetSpecialShopMenu then hides the
                        // icon and clears the flag again when the time window is not current.
                        PlayerData.instance.m_IsSpecialShopEvent = true;
                    }
                    SetOlympicUI(info);
                }
                
                // The guide quest popup opens only when no startup popups are pending, no tutorial
                // runs, a guide quest is ready to claim and that popup is not already current.
                if (this.didFinishToCheckOpenPopup == false 
                    && TutorialMgr.instance.GetCurTutorialInfo() == null
                    && this.GuideNotice() == true
                    && StageMgr.instance.CurPopupName != "StageGuideQuest")
                {
                    StageMgr.instance.OpenPopup("StageGuideQuest", null, (str) =>
                    {
                    });
                }
                StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
            }
        });
    }

    /// <summary>
    /// Returns true and refreshes only local UI when returning from the guide quest popup, from a
    /// level-up popup or with quitPopupOpen set; that flag is cleared so the next entry reaches the
    /// server again.
    /// </summary>
    public bool StopEnterLobby()
    {
        if (StageMgr.instance.PrevPopupName == "StageGuideQuest"
            || OngoingGameDataMgr.instance.LevelupPopupOpen
            || quitPopupOpen == true)
        {
            quitPopupOpen = false;
            this.UpDateUserLobbyInfo();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Redraws everything that depends only on local player data: top bar, alarms, hearts, event
    /// icons and relay locks.
    /// </summary>
    void UpDateUserLobbyInfo()
	{
		SetUserTopInfo();

        if (UINotificationMgr.m_SetNoticeOn_Handler != null)
        {
            UINotificationMgr.m_SetNoticeOn_Handler(m_NoticeDic);
        }


		// The random candle and snail animations start only if no candle chain is already
		// scheduled.
		if (!AnimCheck)
		{
			CandleRandomAnimPlay();
			SnailRandomAnimPlay();
		}
        SetHeartInfo(false);

		for (EventIconType i = EventIconType.Guide; i < EventIconType.Max; ++i)
		{
			SetLobbyEventIcon(i);
		}

		SetLockRelay(sp_obj_LockRealy2, sp_obj_LockRealy3);
	}

    /// <summary>
    /// True only when the first open, unrewarded guide quest found in the table is complete. The
    /// loop stops at the first such quest below 100%, so later completed quests are not reached.
    /// Example: Value 3 against Postcondition.Value 5 gives 0.6 and returns false; 5 against 5
    /// gives 1.0 and returns true.
    /// </summary>
    bool GuideNotice()
    {
        // Never true right after a game result or while the in-game ready state is set.
        if (OngoingGameDataMgr.instance.InGameResult)
            return false;
        if (this.inGameReady == true)
            return false;
        // 가이드 퀘스트
		List<PlayerData.UserQuest> UserQuestList = PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
        List<QuestInfo> QuestList                = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
        for (int i = 0; i < UserQuestList.Count; ++i)
        {
            //Scroll Data 예외처리(OpenLimit조건)
            bool IsOpen = PlayerData.instance.CheckOpenLimit(UserQuestList[i].QuestId);
            if (IsOpen && UserQuestList[i].IsTakeReward != 1)
            {
                //리스트중 버튼 icon 연결된부분이 있는지 찾자
                QuestInfo tempInfo = QuestList.Find(item => item.Id == UserQuestList[i].QuestId);
                if (tempInfo != null)
                {
                    // Float division, so a Postcondition.Value of 0 yields infinity (counted as
                    // complete) or NaN for 0/0 (not complete).
                    float Percent = (float)UserQuestList[i].Value / (float)tempInfo.Postcondition.Value; // 가이드 퀘스트 퍼센트
                    if (Percent >= 1f)
                    {
                        return true;
                    }
                    else
                        break;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Only the first olympic_d entry is shown: its c value builds the flag_ string key, falling
    /// back to flag_NoFlag, and its g, s and b values are written to the three number labels.
    /// </summary>
    private void SetOlympicUI(CustomNetwork.LobbyInfo lobbyInfo)
    {
        string countryName = string.Empty;
        if (lobbyInfo.olympic_d.Length > 0)
        {
            if (!StringConfigTableMgr.instance.TryGetStringConfigData("flag_" + lobbyInfo.olympic_d[0].c, out countryName))
            {
                StringConfigTableMgr.instance.TryGetStringConfigData("flag_NoFlag", out countryName);
            }
            sp_img_Flag.sprite = DataMgr.instance.GetSprite(countryName);
            sp_txt_GoldNumber.text = lobbyInfo.olympic_d[0].g.ToString();
            sp_txt_SilverNumber.text = lobbyInfo.olympic_d[0].s.ToString();
            sp_txt_BronzeNumber.text = lobbyInfo.olympic_d[0].b.ToString();
        }
        else
        {
            StringConfigTableMgr.instance.TryGetStringConfigData("flag_NoFlag", out countryName);
            sp_img_Flag.sprite = DataMgr.instance.GetSprite(countryName);

            // With no entries the default flag is shown and all three labels read "-".
            sp_txt_GoldNumber.text = "-";
            sp_txt_SilverNumber.text = "-";
            sp_txt_BronzeNumber.text = "-";
        }
    }

    /// <summary>
    /// A lock object is active while the player level is below its slot's limit, e.g. limit 10 and
    /// level 7 keep the second slot locked. A choose box appears only on an unlocked slot that is
    /// still empty.
    /// </summary>
    public void SetLockRelay(GameObject Second, GameObject Third)
    {
        Second.SetActive(ConfigTableMgr.instance.GetConfigData("SecondRelayCharacterLevelLimit") > PlayerData.instance.PlayerLevel);
        Third.SetActive(ConfigTableMgr.instance.GetConfigData("ThirdRelayCharacterLevelLimit") > PlayerData.instance.PlayerLevel);
        sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10105);
        sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10105);

        // Reads activeSelf right after setting it, so the lock state computed just above decides
        // the choose box.
        sp_obj_ChooseBox02.SetActive((Second.activeSelf == false && CheckRelayCharacterChoice(0) == false) ? true : false);
        sp_obj_ChooseBox03.SetActive((Third.activeSelf == false && CheckRelayCharacterChoice(1) == false) ? true : false);

    }

    /*
     * 초기화 함수
     * */
    protected override void setVariable()
    {
    }

    /// <summary>
    /// 루프
    /// </summary>
    public override void loop()
    {
        // Runs the base stage loop first, then tries to open the next queued startup popup.
        base.loop();
        loop_manageToOpenPopup();
    }

    /// <summary>
    /// Runs every frame; each timer refresh is skipped while its UI reference is null.
    /// </summary>
    private void Update()
    {
        if (this.sp_obj_BeginnerIcon != null)
        {
            SetBeginnerMenu();
        }
        if (this.sp_obj_SpecialShopIcon != null)
        {
            SetSpecialShopMenu();
        }
        if (this.sp_txt_staminaCount != null && this.sp_txt_stamina != null)
        {
            if (SteminaOnCoolTime || UseStaminaFree)
            {
                this.SetHeartInfo(true);
            }
        }
    }
    /// <summary>
    /// 버튼 클릭,터치 이벤트
    /// </summary>
    /// <param name="go"></param>
    public override void OnBtnClickEvent(GameObject go)
	{
		if (EnsureButtonIsBlockedByTutorial(go))
		{
			return;
		}

		base.OnBtnClickEvent(go);

        switch (go.name)
        {
            // The cross promotion opens only for players whose country passes
            // CheckCrossPromotionCountryCode and only with a non-empty URL.
            case "Image_BMO":
                if (PlayerData.instance.CheckCrossPromotionCountryCode())
                {
                    string url = PlayerData.instance.GetCrossPromotionUrl();
                    if (!String.IsNullOrEmpty(url))
                    {
                        OpenCrossPromotion(url);
                    }
                }
                break;
            case "Button_Run":
                OpenUserBevaior("StageEpisodeMapAdv");
                StageMgr.instance.OpenPopup("StageEpisodeMapAdv", null, (str) =>
                {
                });
                break;
            case "Button_Option":
                OpenUserBevaior("StageOption");
                StageMgr.instance.OpenPopup("StageOption", null, (str) =>
                {
                    // A Refresh result rebuilds the button variant and then the alarm dictionary;
                    // ClearNotice must precede SetNotice because SetNotice uses Dictionary.Add.
                    if (str == "Refresh")
                    {
                        SetButtonGoogleAndFacebook();
                        ClearNotice();
                        SetNotice();
                    }
                });
                break;

            case "Button_Lobby":
                // Each bottom tab does nothing when it is already the active tab; otherwise the
                // open tab popup is asked to close first.
                if (sp_obj_LobbyOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                // The lobby tab opens no popup, it only switches the bottom bar highlight back to
                // the lobby.
                BottomLobbyIcon("StageLobby", true);

                break;

            case "Button_Quest":
                if (sp_obj_QuestOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageQuest");
                StageMgr.instance.OpenPopup("StageQuest", null, (str) =>
                {
                });
                break;

            case "Button_Character":
                if (sp_obj_CharacterOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageSetCharacter");
                StageMgr.instance.OpenPopup("StageSetCharacter", null, (str) =>
                {
                });
                break;

            case "Button_Item":
                if (sp_obj_ItemOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageItemInven");
                StageMgr.instance.OpenPopup("StageItemInven", null, (str) =>
                {
                });
                break;

            case "Button_Treasure":
                if (sp_obj_TreasureOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageSetTreasure");


                //이미 보물상자 창이 열려있는 경우에는 팝업을 새로 열지 않음
                if (StageMgr.instance.CurPopupName != "StageSetTreasure")
                {
                    StageMgr.instance.OpenPopup("StageSetTreasure", null, (str) =>
                    {
                    });
                }


                break;

            case "Button_Mail":
                OpenUserBevaior("StageMail");
                StageMgr.instance.OpenPopup("StageMail", null, (str) =>
                {
                });
                break;

            case "Button_AddFriend":
                OpenUserBevaior("StageFriend");
                StageMgr.instance.OpenPopup("StageFriend", UTIL.Hash("Type", StageFriend.FriendsItemType.Nomal), (str) =>
                {
                });
                break;

            case "Button_Shop":
                if (sp_obj_ShopOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageShop");
                StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Draw"), (str) =>
                {
                });
                break;

            // The three plus buttons open the shop on their own tab, or switch the tab through
            // StageShop.m_SetShopUIOn when StageShop is already the current popup.
            case "sp_btn_CashPlusBtn":
                if (sp_obj_ShopOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageShop");
                if (StageMgr.instance.CurPopupName == "StageShop")
                {
                    if (StageShop.m_SetShopUIOn != null)
                    {
                        StageShop.m_SetShopUIOn(state: StageShop.TabState.Diamond);
                    }
                }
                else
                {
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Diamond"), (str) =>
                    {
                    });
                }
                break;

            case "Button_CoinPlus":
                if (sp_obj_ShopOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageShop");
                if (StageMgr.instance.CurPopupName == "StageShop")
                {
                    if (StageShop.m_SetShopUIOn != null)
                    {
                        StageShop.m_SetShopUIOn(state: StageShop.TabState.Gold);
                    }
                }
                else
                {
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Gold"), (str) =>
                    {
                    });
                }
                break;

            case "Button_HeartPlus":
                if (sp_obj_ShopOn.activeSelf)
                    break;
                if (m_CloseLobbyPopup != null)
                {
                    m_CloseLobbyPopup.Invoke();
                }
                OpenUserBevaior("StageShop");
                if (StageMgr.instance.CurPopupName == "StageShop")
                {
                    if (StageShop.m_SetShopUIOn != null)
                    {
                        StageShop.m_SetShopUIOn(state: StageShop.TabState.Heart);
                    }
                }
                else
                {
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Heart"), (str) =>
                    {
                    });
                }
                break;
            case "Image_HerarBg":
                // Both spans are measured against the device UTC clock.
                TimeSpan currentTime = this.newStaminaRemainTime - DateTime.UtcNow;
                TimeSpan FreeTime = PlayerData.instance.m_StaminaFreeEndTime - DateTime.UtcNow;

                // A non-negative value means stamina is at or above the rechargeable max, so the
                // popup is told "0" instead of the countdown text.
                int maxValue = PlayerData.instance.Stamina - ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina");
                string StaminaRemainTime = (maxValue >= 0) ? "0" : this.sp_txt_staminaCount.text;

                // The free time is shown as whole hours and two-digit minutes, e.g. 90 minutes
                // left gives "1 : 30"; NOT USE is sent when free stamina is off.
                StageMgr.instance.OpenPopup("StageHeartInfoPopup", UTIL.Hash("remainStaminaTime",
                    (ConfigTableMgr.instance.GetConfigData("UseStaminaRefreshUTCTime") == 0) ? StaminaRemainTime : GetNewStaminaRemainTime(currentTime), "remainFreeTime", ((this.UseStaminaFree == false) ? "NOT USE" : string.Format("{0} : {1}", ((int)FreeTime.TotalHours), string.Format("{0:00}", FreeTime.Minutes)))), (str) =>
                {
                });
                break;

            case "sp_obj_InviteBtn":
                OpenUserBevaior("StageFriend");
                // Facebook builds send a link invite, the other builds a Google invite.
                StageMgr.instance.OpenPopup("StageFriend", UTIL.Hash("Type",
                 ((GameDefine.bUseFaceBook) ? StageFriend.FriendsItemType.FB_SendLink : StageFriend.FriendsItemType.Google_Invite)), (str) =>
                 {
                 });
                break;

            case "Button_Episode":
                OpenUserBevaior("StageEpisodeMapAdv");
                StageMgr.instance.OpenPopup("StageEpisodeMapAdv", null, (str) =>
                {
                });
                break;

            case "sp_img_GuideIcon":
                sp_obj_GuideDia.SetActive(false);
                if (StageMgr.instance.CurPopupName != "StageGuideQuest")
                {
                    StageMgr.instance.OpenPopup("StageGuideQuest", null, (str) =>
                    {
                    });
                }
                break;

            // The scroll-up variants for each platform share one handler; the panel animates up
            // and the down arrow takes over.
            case "sp_obj_ScrollUpBtnObj_Google":
            case "sp_obj_ScrollUpBtnObj":
            case "sp_obj_ScrollUpBtnObj_facebook":
            case "sp_obj_ScrollUpBtnObj_facebook_ios":
                PlayAnim_RightBtnsScrollUP();
                ActiveRightScrollArrowBtn(false);
                break;

            case "sp_obj_ScrollDownBtnObj_Google":
            case "sp_obj_ScrollDownBtnObj":
            case "Image_ScrollUp":
            case "sp_obj_ScrollDownBtnObj_facebook":
            case "sp_obj_ScrollDownBtnObj_facebook_ios":
                PlayAnim_RightBtnsScrollDown();
                ActiveRightScrollArrowBtn(true);
                break;

            case "Button_1ndPlus":
            case "sp_img_TagPlusBtnObj2":
            case "sp_img_TagPlusBtnObj3":
                // Example of the lock test below: with SecondRelayCharacterLevelLimit 10 and level
                // 8, sp_img_TagPlusBtnObj2 does nothing. The && pairs bind before ||, so each
                // limit applies only to its own button.
                int charcounts = PlayerData.instance.GetUserCharacterList().Count;
                if (ConfigTableMgr.instance.GetConfigData("SecondRelayCharacterLevelLimit") > PlayerData.instance.PlayerLevel && go.name == "sp_img_TagPlusBtnObj2" || ConfigTableMgr.instance.GetConfigData("ThirdRelayCharacterLevelLimit") > PlayerData.instance.PlayerLevel && go.name == "sp_img_TagPlusBtnObj3")
                    break;

                // Tag mode needs at least two owned characters; with one, the player is offered
                // the character screen instead.
                if (charcounts > 1)
                {
                    ActiveTagUIMode(true, go.name);
                }
                else
                {
                    StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50078)), (string str) =>
                    {
                        if (str == "Yes")
                        {
                            StageMgr.instance.OpenPopup("StageSetCharacter", null, (str2) =>
                            {
                            });
                        }
                    });
                }


                break;

            case "Button_SelectCharacterClose":
                ActiveTagUIMode(false, go.name);
                // After closing the selection UI, a ready guide quest popup opens if it is not
                // already current.
                if (GuideNotice()
                    && StageMgr.instance.CurPopupName != "StageGuideQuest")
                {
                    StageMgr.instance.OpenPopup("StageGuideQuest", null, (str) =>
                    {
                    });
                }
                break;

            // Delete button 2 clears relay list index 0 and button 3 clears index 1, matching
            // CheckRelayCharacterChoice.
            case "sp_obj_TagCharDelete2":
                DeletTagCharacter(0);
                break;
            case "sp_obj_TagCharDelete3":
                DeletTagCharacter(1);
                break;

            case "selectuiclose":
                if (this.sp_obj_SelectCharacterUI.activeSelf)
                {
                    ActiveTagUIMode(false, go.name);
                }
                break;

            case "sp_img_EventIcon":
                // The review web view needs player level 3 or more; lower levels get an info
                // popup.
                if (PlayerData.instance.PlayerLevel >= 3)
                {
                    StageMgr.instance.OpenPopup("StageWebView", Hash("OpenType", "ReViewEvent"), (_str) =>
                    {
                    });
                }
                else
                {
                    StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50087)), (str) =>
                    {

                    });
                }
                break;

            case "sp_obj_LockRealy2":
                if (sp_obj_ChooseBox02.activeSelf == false)
                {
                    sp_obj_ChooseBox02.SetActive(true);
                    sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10267, ConfigTableMgr.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
                    // Invoke calls the method by its string name after 2 seconds, so the method
                    // name and this string must stay in sync.
                    Invoke("AfterClickEventDisableChooseBox02", 2f);
                }
                break;
            case "sp_obj_LockRealy3":
                if (sp_obj_ChooseBox03.activeSelf == false)
                {
                    sp_obj_ChooseBox03.SetActive(true);
                    sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10267, ConfigTableMgr.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));
                    Invoke("AfterClickEventDisableChooseBox03", 2f);
                }
                break;

            case "Button_FaceBook":
                Application.OpenURL(GamePath.FacebookURL);
                break;

            case "Button_Google":
                NativeHelperContainer.achievementHelper.ShowAchieve();
                break;

            case "sp_btn_AdReward":
                StageMgr.instance.OpenPopup("StageFreeADPopup", null, (str) =>
                {
                });
                break;
            case "sp_obj_MembershipIcon":
                StageMgr.instance.OpenPopup("StageMembership", null, ((str) =>
                {

                }));
                break;
            case "sp_obj_SpecialShopIcon":
                StageMgr.instance.OpenPopup("StageSpecialShopPopup", null, ((str) =>
                {
                }));
                break;
            case "sp_obj_BeginnerIcon":
                StageMgr.instance.OpenPopup("StageBeginnerPackagePopup", null, ((str) =>
                {
                }));
                break;

            case "sp_obj_OlympicIcon":
                StageMgr.instance.OpenPopup("StageOlympicPopup", null, ((str) =>
                {
                }));
                break;
        }
    }

    /// <summary>
    /// Each list holds an [On, Off] pair: even indexes are On objects and odd indexes Off objects.
    /// Every pair is first reset to its off look, then the named pair gets On = state and Off =
    /// !state; an unknown name leaves all tabs off.
    /// </summary>
    public void BottomLobbyIcon(string name, bool state)
    {
        foreach (var list in lobbyBottonIconList)
        {
            //초기화    
            for (int i = 0; i < list.Value.Count; i++)
            {
                if (i % 2 == 0)
                    list.Value[i].SetActive(false);
                else
                    list.Value[i].SetActive(true);
            }
        }
        if (lobbyBottonIconList.ContainsKey(name))
        {
            for (int i = 0; i < lobbyBottonIconList[name].Count; i++)
            {
                if (i % 2 == 0)
                    lobbyBottonIconList[name][i].SetActive(state);
                else
                    lobbyBottonIconList[name][i].SetActive(!state);
            }

        }
    }

    /// <summary>
    /// Keys are the popup names that BottomLobbyIcon is called with, and each list must be ordered
    /// On then Off for its even and odd index rule.
    /// </summary>
    private void FirstSetLobbyIcons()
    {
        List<GameObject> gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_LobbyOn);
        gamobj.Add(sp_obj_LobbyOff);
        lobbyBottonIconList.Add("StageLobby", gamobj);

        gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_CharacterOn);
        gamobj.Add(sp_obj_CharacterOff);
        lobbyBottonIconList.Add("StageSetCharacter", gamobj);

        gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_TreasureOn);
        gamobj.Add(sp_obj_TreasureOff);
        lobbyBottonIconList.Add("StageSetTreasure", gamobj);

        gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_ItemOn);
        gamobj.Add(sp_obj_ItemOff);
        lobbyBottonIconList.Add("StageItemInven", gamobj);


        gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_ShopOn);
        gamobj.Add(sp_obj_ShopOff);
        lobbyBottonIconList.Add("StageShop", gamobj);


        gamobj = new List<GameObject>();
        gamobj.Add(sp_obj_QuestOn);
        gamobj.Add(sp_obj_QuestOff);
        lobbyBottonIconList.Add("StageQuest", gamobj);


        //처음에는 로비가 on 이어야 하니 
        sp_obj_LobbyOn.SetActive(true);
        sp_obj_LobbyOff.SetActive(false);

        sp_img_GuideIcon.gameObject.SetActive(false);
        sp_img_EventIcon.gameObject.SetActive(false);
        sp_obj_MembershipIcon.SetActive(false);

        this.sp_obj_SpecialShopIcon.SetActive(false);
        this.sp_obj_BeginnerIcon.SetActive(false);

    }
    private void AdRewardRefreshTime()
    {

    }

	public void SetAdIcon()
	{
    }

	/// <summary>
	/// Target of the delayed Invoke from the lock click; it hides the box only if it is still
	/// showing.
	/// </summary>
	private void AfterClickEventDisableChooseBox02()
	{
		if (sp_obj_ChooseBox02.activeSelf)
		{
			sp_obj_ChooseBox02.SetActive(false);
		}
	}

	private void AfterClickEventDisableChooseBox03()
	{
		if (sp_obj_ChooseBox03.activeSelf)
		{
			sp_obj_ChooseBox03.SetActive(false);
		}
	}

	/// <summary>
	/// An already active toast is restarted with the new text rather than opening a second toast
	/// popup.
	/// </summary>
	private void OpenToastMessage(string ToastText, Vector3 ToastPos)
	{
		if (StageMgr.instance.GetStageObj("StageToast").activeSelf)
		{
			StageToast ToastMsg = StageMgr.instance.GetStageObj("StageToast").GetComponent<StageToast>();
			ToastMsg.RestartToast(ToastText);
		}
		else
		{
			StageMgr.instance.OpenPopup("StageToast", UTIL.Hash("TextInfo", ToastText, "LocalPosition", ToastPos), (str2) =>
			{
			});
		}
	}

	/// <summary>
	/// Returns the live list that SetLobbyEventIcon clears and refills, not a copy.
	/// </summary>
	public List<string> GetReVeiwURL()
	{
		return ReViewEventWebViewURL;
	}

	/// <summary>
	/// Shared preparation before a popup opens: hides the guide dia bubble, closes a current guide
	/// quest popup, hides the forward UI except for the character screen, and reports a StageOpen
	/// behavior carrying the popup name.
	/// </summary>
	private void OpenUserBevaior(string name)
	{
        sp_obj_GuideDia.SetActive(false);
		if (StageMgr.instance.CurPopupName == "StageGuideQuest")
			StageMgr.instance.CloseCurPopup();
		if (name != "StageSetCharacter" && m_FowardUI != null)
		{
			m_FowardUI.SetActive(false);
		}

        UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, name: name);
	}

	/// <summary>
	/// The slot is set to null rather than removed, so the other slots keep their indexes; passing
	/// DeleteCharacter true makes ChoiceCharacter send the list even when it sees no change.
	/// </summary>
	private void DeletTagCharacter(int index)
	{
		PlayerData.instance.m_RelayCharacterList[index] = null;
		ChangeTagCharacter = true;
		
        ChoiceCharacter
            (PlayerData.instance.GetUserCharacterInfo(Active_CharacterController.GetCharacterIndex())
            , -1, true);
    }

    /// <summary>
    /// Turning on takes a snapshot only on the first open: one item id (0 for empty) per relay
    /// slot, then index 2 holds the character shown by Active_CharacterController. Example: relay
    /// [101, null] with shown character 205 gives [101, 0, 205]. Turning off commits through
    /// ChoiceCharacter unless name is empty.
    /// </summary>
    private void ActiveTagUIMode(bool IsOn, string name)
    {
        sp_obj_Arrow01.SetActive(false);
        sp_obj_Arrow02.SetActive(false);
        sp_obj_Arrow03.SetActive(false);

        if (IsOn)
        {
            //데이터를 테그리스트 및 현재 로비에 선택되어있는 캐릭터를 비교하고
            if (IsOnTagUiMode == false)
            {
                for (int i = 0; i < PlayerData.instance.m_RelayCharacterList.Count; ++i)
                {
                    PlayerData.UserCharacterItem useritem = PlayerData.instance.m_RelayCharacterList[i];
                    if (OldChoiceCharacterIDs.Count <= i)
                    {
                        OldChoiceCharacterIDs.Add(0);
                    }

                    if (useritem != null)
                        OldChoiceCharacterIDs[i] = useritem.ItemId;
                    else
                        OldChoiceCharacterIDs[i] = 0;
                }
                // With three or more relay slots, index 2 is overwritten by the shown character,
                // since ChoiceCharacter compares index 2 with the chosen item.
                if (OldChoiceCharacterIDs.Count < 3)
                {
                    OldChoiceCharacterIDs.Add(Active_CharacterController.GetCharacterIndex());
                }
                else
                {
                    OldChoiceCharacterIDs[2] = Active_CharacterController.GetCharacterIndex();
                }
            }
            switch (name)
            {
                case "Button_1ndPlus":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner1;
					sp_obj_Arrow01.SetActive(IsOn);
                    break;
                case "sp_img_TagPlusBtnObj2":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner2;
					sp_obj_Arrow02.SetActive(IsOn);
                    break;
                case "sp_img_TagPlusBtnObj3":
                    m_NowSelectTagCharacter = SelectTagCharacter.Runner3;
					sp_obj_Arrow03.SetActive(IsOn);
                    break;
            }
			// The list is rebuilt before the panel animates in and becomes visible.
			CreateListItem();
			PlayAnim_TagUiModeOn();
			sp_obj_SelectCharacterUI.SetActive(IsOn);
        }
        else
        {
            sp_obj_SelectCharacterUI.SetActive(IsOn);
			PlayAnim_TagUiModeOff();
            // An empty name closes the UI without committing any choice.
            if (name != "")
            {
                ChoiceCharacter(PlayerData.instance.GetUserCharacterInfo(Active_CharacterController.GetCharacterIndex()));
            }
        }

       
        IsOnTagUiMode = IsOn;
        if (UINotificationMgr.m_SetNoticeOn_Handler != null)
        {
            UINotificationMgr.m_SetNoticeOn_Handler(m_NoticeDic);
        }

        // Delete buttons are refreshed here only when opening; closing refreshes them through
        // ChoiceCharacter.
        if (IsOn)
        {
            SetActiveDeletBtn();
        }
    }

    /// <summary>
    /// 선택함
    /// OldListIDs 기본값을 true로 하고
    /// 리스트를 비교하여 true / false 값을 변경한다
    /// </summary>
    /// <param name="item"></param>
    /// <param name="index"></param>
    public void ChoiceCharacter(PlayerData.UserCharacterItem item
        , int index = -1
        , bool DeleteCharacter = false
        , bool isBMOMap = false)
    {
        // Builds the comma list of relay ids sent to the server, with "0" for each empty slot.
        // count starts at 1 for the main runner and grows per filled slot, e.g. relay [101, null]
        // gives "101,0" with count 2.
        StringBuilder relayList = new StringBuilder();
        List<PlayerData.UserCharacterItem> userlist = PlayerData.instance.m_RelayCharacterList;

        int count = 1;

        // Without a snapshot the choice always counts as changed and is sent.
        bool IsChanged = OldChoiceCharacterIDs.Count <= 0;
        for (int i = 0; i < userlist.Count; ++i)
        {
            if (userlist[i] != null)
            {
                relayList.Append(userlist[i].ItemId);
                ++count;
            }
            else
            {
                relayList.Append("0");
            }

            if (i < userlist.Count - 1)
            {
                relayList.Append(",");
            }

            // Only filled slots are compared with the snapshot, so an emptied slot counts as a
            // change only through the DeleteCharacter path.
            if (userlist[i] != null && OldChoiceCharacterIDs.Count > i && OldChoiceCharacterIDs[i] != userlist[i].ItemId)
            {
                IsChanged = true;
            }
        }

        // The main runner counts as changed when it differs from the snapshot's index 2.
        if (OldChoiceCharacterIDs.Count > 2 && OldChoiceCharacterIDs[2] != item.ItemId && IsChanged == false)
        {
            IsChanged = true;
        }

        // With nothing changed, tag mode ends without a server call and the snapshot is discarded.
        if (IsChanged == false && DeleteCharacter == false)
        {
            IsOnTagUiMode = false;
            SetActiveDeletBtn();
            OldChoiceCharacterIDs.Clear();
            return;
        }

        string strSelectCharIDs = relayList.ToString();

        // The string is empty only when the relay list has no slots at all.
        if (strSelectCharIDs == "")
        {
            strSelectCharIDs = "0";
        }

        // On failure the snapshot and IsOnTagUiMode are kept as they are; on success the behavior
        // count, analytics event and UI refresh follow.
        PlayerDataMgr.instance.ChoiceCharacter(item, strSelectCharIDs, isBMOMap, (Packet p, bool success) =>
         {
             if (success)
             {
                 UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.SelectCharacter, count);
                 GAHelper.GALogEvent(GAHelper.GAEventCategory.Character, "Select", string.Empty, item.ItemId);

                 SetActiveDeletBtn();
                 OldChoiceCharacterIDs.Clear();

                 if (StageSetCharacter.Instance != null)
                 {
                     // The character screen is refreshed and a toast is shown only while that
                     // screen or a toast is current; index 0 to 2 picks the toast text and the
                     // default -1 leaves it empty.
                     if (StageMgr.instance.CurPopupName == "StageSetCharacter" || StageMgr.instance.CurPopupName == "StageToast")
                     {
                         StageSetCharacter.Instance.RefreshScrollItem_Char();
                         StageSetCharacter.Instance.ActiveRunnerUI();
                         string TextInfo = "";

                         switch (index)
                         {
                             case 0:
                                 TextInfo = LocalizationMgr.GetMessage(50084);
                                 break;
                             case 1:
                                 TextInfo = LocalizationMgr.GetMessage(50085);
                                 break;
                             case 2:
                                 TextInfo = LocalizationMgr.GetMessage(50086);
                                 break;
                         }
                         OpenToastMessage(TextInfo, new Vector3(-2.9f, 65.5f, 0));
                     }

                     else
                     {
                         // Outside that screen only its stored character index is synced to the
                         // current character.
                         StageSetCharacter.Instance.characterIndex = PlayerData.instance.GetCurCharacterID();
                     }
                 }
                 IsOnTagUiMode = false;
             }
         });
    }

    /// <summary>
    /// Up and down arrows are exclusive; the references used are the ones chosen by
    /// SetButtonGoogleAndFacebook or SetButtonFacebookOFF.
    /// </summary>
    private void ActiveRightScrollArrowBtn(bool IsOn)
    {
        sp_obj_ScrollUpBtnObj.SetActive(IsOn);
        sp_obj_ScrollDownBtnObj.SetActive(!IsOn);
    }

    /// <summary>
    /// Both pointer callbacks only write a log entry through CLog.
    /// </summary>
    public override void OnSelect(GameObject go, BaseEventData data)
    {
        CLog.LogError("OnSelect / " + data);
    }

    public override void OnPointerClick(GameObject go, BaseEventData data)
    {
        PointerEventData _press = data as PointerEventData;
        CLog.LogError("OnPointerClick / " + _press);
    }

    public void SetNewMailCount(int mailcount, int GachaCount)
    {

    }

    /// <summary>
    /// Returns the cached effect when the name is known, so pos and scale apply only on the first
    /// request. New effects are created under CommonEffect and left inactive for the caller to
    /// enable.
    /// </summary>
    public GameObject GetEffect_NeedToCommonEffect_Handler(string effectname, Vector3 pos, Vector3 scale)
    {

        if (m_CommonEffect.ContainsKey(effectname))
        {
            return m_CommonEffect[effectname];
        }

        GameObject effect = Instantiate(ObjectMgr.instance.GetObject(effectname), pos, Quaternion.identity) as GameObject;
        effect.transform.localScale = scale;
        Radical.SetParent(effect, commoneffectParent);
        effect.SetActive(false);

        m_CommonEffect.Add(effectname, effect);

        return m_CommonEffect[effectname];
    }


    /// <summary>
    /// Sets the scale_ active displayed character_ handler.
    /// 비활성화로 확인 
    /// </summary>
    /// <param name="Itemid">Itemid.</param>
    /// <param name="scale">Scale.</param>
    public void setScale_DisplayedCharacter_Handler(int Itemid, Vector3 scale)
    {
        if (scale == Vector3.zero)
        {
            // Zero scale means use the table collider size as a percentage, e.g. ColliderSize 120
            // gives a uniform scale of 1.2.
            float size = ItemTableMgr.instance.GetItemData(Itemid).ColliderSize * 0.01f;
            // The id must already be a key of the displayed character dictionary, or the indexer
            // throws KeyNotFoundException.
            PlayerData.instance.GetdicDisplayedCharacter()[Itemid].transform.localScale = new Vector3(size, size, size);
        }
        else
        {
            PlayerData.instance.GetdicDisplayedCharacter()[Itemid].transform.localScale = scale;
        }
    }

    /// <summary>
    /// CharacterParent is looked up by name once and cached; a zero position uses rotation (0, 180,
    /// 0), any other position (15, 180, 0).
    /// </summary>
    public void setPosition_displayedCharacterParent_Handler(Vector3 pos)
    {
        if (displayedCharacterParent == null)
        {
            displayedCharacterParent = GameObject.Find("CharacterParent");
        }
        if (displayedCharacterParent != null)
        {
            displayedCharacterParent.transform.localPosition = pos;
            displayedCharacterParent.transform.localRotation = (Vector3.zero == pos) ? Quaternion.Euler(0, 180, 0) : Quaternion.Euler(15, 180, 0);
            if (Active_CharacterController.instance != null)
                Active_CharacterController.instance.SetDisplayedCharacterParentActive(true);
        }
    }


    public void FowardUIOn(bool IsOn)
    {
        m_FowardUI.SetActive(IsOn);
    }
    /// <summary>
    /// Ids strictly between 100000 and 150001 use the Material frame set, others the Treasure set.
    /// Grades 0 to 3 map to Common, Rare, Unique and Epic; any other grade leaves the frame and
    /// text unchanged.
    /// </summary>
    public void SetIcon_ItemIconColorSet_Handler(int Grade, Image frame, Text iconname, int itemId = -1)
    {
        string common = "TreasureFrameCommon";
        string epic = "TreasureFrameEpic";
        string rare = "TreasureFrameRare";
        string unique = "TreasureFrameUnique";

        if ((itemId != -1) && ((itemId > 100000) && (itemId < 150001)))
        {
            common = "MaterialFrameCommon";
            epic = "MaterialFrameEpic";
            rare = "MaterialFrameRare";
            unique = "MaterialFrameUnique";
        }

        // The text and outline colors come from string config entries and are applied through
        // TextColor only when a label is given.
        switch (Grade)
        {
            case 0:
                frame.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(common));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorCommon"), iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorCommon"));
                }
                break;

            case 3:
                frame.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(epic));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorEpic"), iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorEpic"));
                }
                break;

            case 1:
                frame.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(rare));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorRare"), iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorRare"));
                }
                break;

            case 2:
                frame.sprite = DataMgr.instance.GetSprite(StringConfigTableMgr.instance.GetStringConfigData(unique));
                if (iconname != null)
                {
                    TextColor(StringConfigTableMgr.instance.GetStringConfigData("TreasureTextColorUnique"), iconname, iconname.gameObject.GetComponents<Outline>(), StringConfigTableMgr.instance.GetStringConfigData("TreasureOutLineColorUnique"));
                }
                break;
        }
    }

    /// <summary>
    /// Grades 0 to 5 pick a sprite name from string config, with the _S variant when isSpecial;
    /// grades 3, 4 and 5 share one name bar color. Other grades and null targets are left
    /// untouched.
    /// </summary>
    public void SetCharacterGrade_ImageSet_Handler(int Grade, bool isSpecial = false, Image gradeImage = null, Image nameBarColor = null)
    {
        switch (Grade)
        {
            case 0:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeCommon_S")
                     : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeCommon"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(56f / 255f, 100f / 255f, 149f / 255f);
                break;

            case 1:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeRare_S")
                      : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeRare"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(54f / 255f, 131f / 255f, 83f / 255f);
                break;

            case 2:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeUnique_S")
                    : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeUnique"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(226f / 255f, 101f / 255f, 249f / 255f);
                break;

            case 3:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeEpic_S")
                    : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeEpic"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(255 / 255f, 193f / 255f, 0f / 255f);
                break;
            case 4:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeSuperEpic_S")
                    : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeSuperEpic"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(255 / 255f, 193f / 255f, 0f / 255f);
                break;
            case 5:
                if (gradeImage != null)
                    gradeImage.sprite = DataMgr.instance.GetSprite(isSpecial ? StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeSuperEpicPlus_S")
                    : StringConfigTableMgr.instance.GetStringConfigData("CharacterGradeSuperEpicPlus"));
                if (nameBarColor != null)
                    nameBarColor.color = new Color(255 / 255f, 193f / 255f, 0f / 255f);
                break;
        }
    }


    /*
     * 스킬 ,쿨타임,발동확률 ,가능횟수,효과 지속시간
        스킬(아이템창에서만 사용)
        [TriggerConditionValue1](%) (이)가 피격 당하는 적이 [TriggerConditionValue2](%) 이상이면 [value1]을(를) [value2]만큼 증가시킵니다.
     * 
     * ex = {0:N0}
     * */
    public string SetDescription_Item_Handler(ItemAbilityInfo abilityinfo
        , int TriggerConditionValue1
        , int TriggerConditionValue2
        , int value1
        , int value2
        , float mincooltime
        , float maxcooltime
        , int UseAblePercent
        , int AvailableNumber
        , float EffectiveTime)
    {
        // Returns a fixed placeholder text when the ability has no description template.
        string strReturn = "";
        if (abilityinfo.AbilitySkillDescription == null)
        {
            return "독스에 정보 없습니다.";
        }

        // A UseAblePercent of 1 is a flag: value2 is scaled by 0.01 and the slot itself becomes 0.
        float value2Per = 1.0f;

        if (UseAblePercent == 1)
        {
            value2Per = 0.01f;
            UseAblePercent = 0;
        }

        // Normal items order the nine values trigger1, trigger2, value1, value2, min and max
        // cooldown, percent, count, effective time; cooldowns are divided by 100.
        float[] needparameter = new float[]
			{TriggerConditionValue1
            , TriggerConditionValue2
            , value1
            , value2 * value2Per
            , mincooltime * 0.01f
            , maxcooltime * 0.01f
            , UseAblePercent
            , AvailableNumber
            , EffectiveTime};

        ItemInfo iteminfo = ItemTableMgr.instance.GetItemData(abilityinfo.ItemId);
        // Treasures move the percent and count ahead of the cooldowns, so index 4 and 5 hold
        // different values per item type.
        if (iteminfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
        {
            float[] Treasureparameter = new float[]
			{TriggerConditionValue1
                ,TriggerConditionValue2
                ,value1
                ,value2 * value2Per
                ,UseAblePercent
                ,AvailableNumber
                ,mincooltime * 0.01f
                ,maxcooltime * 0.01f
                ,EffectiveTime};

            needparameter = Treasureparameter;
        }

        ArrayList ReSumBlerparm = new ArrayList();

        // Zero values are dropped so the template's placeholders shift down, except index 4, which
        // is always kept. A zero at index 5 also removes the last kept value.
        for (int i = 0; i < needparameter.Length; ++i)
        {
            //0 기획자분이 조건식을 뺀 항목은 공백 처리해주자.
            if (needparameter[i] != 0 || i == 4)
            {
                if (i == 2)
                {
                    // Index 2 is tried as an item id and replaced by that item's name when the
                    // table has it.
                    ItemInfo itemInfo = ItemTableMgr.instance.GetItemData((int)needparameter[i]);
                    if (itemInfo == null)
                    {
                        ReSumBlerparm.Add(needparameter[i]);
                    }
                    else
                    {
                        ReSumBlerparm.Add(itemInfo.Name);
                    }
                }
                else
                {
                    ReSumBlerparm.Add(needparameter[i]);
                }
            }
            else if (needparameter[i] == 0 && i == 5)
            {
                ReSumBlerparm.RemoveAt(ReSumBlerparm.Count - 1);
            }
        }

        // Pads back to nine arguments using the raw values from the current count onward. Example:
        // [10,0,0,50,0,0,0,0,3] keeps [10,50,3] and pads to [10,50,3,50,0,0,0,0,3], so {0}=10,
        // {1}=50, {2}=3.
        for (int i = ReSumBlerparm.Count; i < needparameter.Length; ++i)
        {
            ReSumBlerparm.Add(needparameter[i]);
        }

        strReturn = string.Format(abilityinfo.AbilitySkillDescription
            , ReSumBlerparm[0]
            , ReSumBlerparm[1]
            , ReSumBlerparm[2]
            , ReSumBlerparm[3]
            , ReSumBlerparm[4]
            , ReSumBlerparm[5]
            , ReSumBlerparm[6]
            , ReSumBlerparm[7]
            , ReSumBlerparm[8]);

        return strReturn;
    }


    /// <summary>
    /// Gets the collect method_ item_ handler.
    /// </summary>
    /// <returns>The collect method_ item_ handler.</returns>
    /// <param name="info">Info.</param>
    /// <param name="plusstr">Plusstr.</param>
    public string GetCollectMethod_Item_Handler(ItemInfo info, string plusstr)
    {
        // Each collect method becomes plusstr + method + newline; an empty list yields an empty
        // string.
        string str = string.Empty;
        for (int i = 0; i < info.CollectMethod.Count; ++i)
        {
            str += plusstr + info.CollectMethod[i] + "\n";
        }
        return str;
    }

    /// <summary>
    /// Must run after SetButtonGoogleAndFacebook so the mail and friend alarms are the repointed
    /// objects. Dictionary.Add throws on repeated keys, so a second call needs ClearNotice first.
    /// </summary>
    private void SetNotice()
    {
        m_NoticeDic.Add(UINotificationMgr.NoticeType.CharacterNotice.ToString(), this.sp_obj_CharacterAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.FriendsNotice.ToString(), this.sp_obj_FriendsAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ItemNotice.ToString(), this.sp_obj_ItemAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.MailNotice.ToString(), this.sp_obj_MailAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.QuastNotice.ToString(), this.sp_obj_QuestAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ShopNotice.ToString(), this.sp_obj_ShopAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.TreasureNotice.ToString(), this.sp_obj_TreasureAlarm);
        m_NoticeDic.Add(UINotificationMgr.NoticeType.ButtonBoxNotice.ToString(), this.sp_obj_RightAlarm);
		m_NoticeDic.Add(UINotificationMgr.NoticeType.GuideNotice.ToString(), this.sp_obj_GuideAlarm);
		m_NoticeDic.Add(UINotificationMgr.NoticeType.GuideOnNotice.ToString(), this.sp_obj_GuideOn);
    }

    private void ClearNotice()
    {
        m_NoticeDic.Clear();
    }

    /// <summary>
    /// One-time lobby setup. The platform button variant is chosen before SetNotice reads the alarm
    /// references, and an Active_CharacterController object is created only when none exists by
    /// that name.
    /// </summary>
    private void LobbyInit()
    {
        CheckFacebookAge();
        SetButtonGoogleAndFacebook();
        SetNotice();

        m_EventIcon.Add(EventIconType.Guide, sp_img_GuideIcon);
        m_EventIcon.Add(EventIconType.Review, sp_img_EventIcon);

        if (GameObject.Find("Active_CharacterController") == null)
        {
            GameObject charctrl = new GameObject("Active_CharacterController");
            charctrl.AddComponent<Active_CharacterController>();
        }

        commoneffectParent = new GameObject("CommonEffect");
        // The forward UI is looked up by name under d10_SubUIPopupCanvas and moved to a fixed
        // local position.
        m_FowardUI = GameObject.Find("d10_SubUIPopupCanvas").transform.FindChild("SubUICharacterBuyingLimit").gameObject;
        m_FowardUI.transform.localPosition = new Vector3(288f, 766f, 0f);

        sp_txt_FriendsInviteTitle.text = LocalizationMgr.GetMessage(10103);

        BottomButtonGroup = sp_obj_ButtonList.GetComponent<UnityEngine.UI.GridLayoutGroup>();

        SnailAnim = sp_obj_Snail.GetComponent<Animator>();

        // A positive UseEventLobbyAnim shows the event animation instead of the candle, and
        // CandleAnim drives whichever one is shown.
        bool UseEventAnimation = (ConfigTableMgr.instance.GetConfigData("UseEventLobbyAnim") > 0) ? true : false;

        if (UseEventAnimation)
        {
            sp_obj_Candle.SetActive(!UseEventAnimation);
            sp_obj_EventAnim.SetActive(UseEventAnimation);
            CandleAnim = sp_obj_EventAnim.GetComponent<Animator>();
        }
        else
        {
            sp_obj_Candle.SetActive(!UseEventAnimation);
            sp_obj_EventAnim.SetActive(UseEventAnimation);
            CandleAnim = sp_obj_Candle.GetComponent<Animator>();
        }

        TagUIModeAnim = sp_obj_TagUIMode.GetComponent<Animator>();

        sp_txt_LockRealyText2.text = LocalizationMgr.GetMessage(10268);
        sp_txt_LockRealyText3.text = LocalizationMgr.GetMessage(10268);
        
        sp_txt_ChooseText01.text = LocalizationMgr.GetMessage(10105);
        sp_txt_ChooseText02.text = LocalizationMgr.GetMessage(10105);
        sp_txt_Reachtext02.text = LocalizationMgr.GetMessage(10264, ConfigTableMgr.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
        sp_txt_Reachtext03.text = LocalizationMgr.GetMessage(10264, ConfigTableMgr.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));
        sp_txt_AdrewardTitle.text = LocalizationMgr.GetMessage(90002);
        // The global build reads its dia count from Adreward_Value_Global, the others from
        // Adreward_Value.
        sp_txt_AdRewardDiaCount.text = GameDefine.BuildType == GameDefine.eBuildType.GSP_NoSpecificPlatform_Global ? string.Format("X{0}", ConfigTableMgr.instance.GetConfigData("Adreward_Value_Global")) : string.Format("X{0}", ConfigTableMgr.instance.GetConfigData("Adreward_Value"));

        //광고 보상 아이콘 갱신
        this.adRewardIcon0 = sp_obj_DiaAnim.transform.FindChild("Adrewrd_BubbleDia/Guide_DiaPopup/Image_Dia").GetComponent<Image>();
        this.adRewardIcon1 = sp_obj_DiaAnim.transform.FindChild("Adrewrd_BubbleDia/Guide_DiaPopup/Image_Dia_HL").GetComponent<Image>();

        if (adRewardIcon0 != null)
            this.adRewardIcon0.sprite = DataMgr.instance.GetSprite(ItemTableMgr.instance.GetItemData(ConfigTableMgr.instance.GetConfigData("Adreward_Item_Global")).Icon);
        if (adRewardIcon1 != null)
            this.adRewardIcon1.sprite = adRewardIcon0.sprite;

        // The cross promotion balloon shows only for players whose country passes
        // CheckCrossPromotionCountryCode.
        crossPromotionBalloon = transform.FindChild("Image_BMO/Image_bubble").gameObject;
        if (crossPromotionBalloon != null)
        {
            crossPromotionBalloon.SetActive(PlayerData.instance.CheckCrossPromotionCountryCode());
        }
    }

    /// <summary>
    /// Only for Facebook builds: a stored age below GameDefine.CheckMinAge (PlayerPrefs returns 0
    /// for a missing key) or a lost Facebook session logs out on the server, and a successful
    /// logout also clears the platform friends and the native session.
    /// </summary>
    private void CheckFacebookAge()
    {
        //FB를 사용하지 않으면 체크안함
        if (!GameDefine.bUseFaceBook)
            return;

        int age = PlayerPrefs.GetInt("Player_AgeGate");
        if (age < GameDefine.CheckMinAge)
        {
            PlayerDataMgr.instance.LogoutFaceBook((Packet p, bool success) =>
            {
                if (success)
                {
                    PlayerData.instance.GetPlatformFriendList().Clear();
                    PlayerData.instance.AddPlatformFriends(null);
                    NativeHelperContainer.facebookHelper.Logout();
                }
            });

        }
        else
        {
            bool bLoggedIn = NativeHelperContainer.facebookHelper.CheckFaceBookLogin();
            if (!bLoggedIn)
            {
                PlayerDataMgr.instance.LogoutFaceBook((Packet p, bool success) =>
                {
                    if (success)
                    {
                        PlayerData.instance.GetPlatformFriendList().Clear();
                        PlayerData.instance.AddPlatformFriends(null);
                        NativeHelperContainer.facebookHelper.Logout();
                    }
                });
            }
        }
    }

    /// <summary>
    /// Picks the right panel variant: with FaceBookConnect the Google panel is shown, otherwise the
    /// Facebook-off panel. The generic scroll and alarm properties are repointed to the chosen
    /// panel's objects, and RightBtnAnim comes from it.
    /// </summary>
    private void SetButtonGoogleAndFacebook()
    {
        if (GameDefine.FaceBookConnect)
        {
            if (sp_obj_RightObj_facebook_off.activeSelf)
            {
                //연결꺼준다.
                sp_obj_RightObj_facebook_off.SetActive(false);
            }

            //구글 연결킴
            sp_obj_RightObj_Google.SetActive(true);
            RightBtnAnim = sp_obj_RightObj_Google.GetComponent<Animator>();
            //배경 출력
            sp_obj_RightObj_Google.transform.parent.gameObject.SetActive(true);

            //구글용 스크롤 버튼을 받자
            this.sp_obj_ScrollDownBtnObj = this.sp_obj_ScrollDownBtnObj_Google;
            this.sp_obj_ScrollUpBtnObj = this.sp_obj_ScrollUpBtnObj_Google;
            this.sp_obj_MailAlarm = this.sp_obj_MailAlarm_Google;
            this.sp_obj_FriendsAlarm = this.sp_obj_FriendsAlarm_Google;
        }
        else
        {
            SetButtonFacebookOFF();
        }
    }

    /// <summary>
    /// Hides the Google panel, shows the Facebook-off panel and its background, and repoints the
    /// shared references to its objects.
    /// </summary>
    private void SetButtonFacebookOFF()
    {
        //구글에 연결된상태
        if (sp_obj_RightObj_Google.activeSelf)
        {
            //연결꺼준다.
            sp_obj_RightObj_Google.SetActive(false);
        }
        sp_obj_RightObj_facebook_off.SetActive(true);
        RightBtnAnim = sp_obj_RightObj_facebook_off.GetComponent<Animator>();
        //배경 출력
        sp_obj_RightObj_facebook_off.transform.parent.gameObject.SetActive(true);

        this.sp_obj_ScrollDownBtnObj = this.sp_obj_ScrollDownBtnObj_facebook;
        this.sp_obj_ScrollUpBtnObj = this.sp_obj_ScrollUpBtnObj_facebook;
        this.sp_obj_MailAlarm = this.sp_obj_MailAlarm_facebook;
        this.sp_obj_FriendsAlarm = this.sp_obj_FriendsAlarm_facebook;
    }

    /// <summary>
    /// Amounts use group separators, e.g. 1234567 shows "1,234,567".
    /// </summary>
    public void SetUserTopInfo()
    {
        sp_txt_cash.text = String.Format("{0:#,##0}", PlayerData.instance.Cash);
        sp_txt_coin.text = String.Format("{0:#,##0}", PlayerData.instance.Coin);
        sp_txt_playerlevel.text = LocalizationMgr.GetMessage(10100, PlayerData.instance.PlayerLevel);
        sp_txt_EpisordId.text = (PlayerData.instance.CurEpisodeID >= EpisodeTableMgr.instance.GetGoldMapStartID()) ? "G" : "" + PlayerData.instance.CurEpisodeID;

        PlayerLevelUpInfo _levelinfo = PlayerLevelUpInfoTableMgr.instance.GetPlayerLevelInfoFromLevel(PlayerData.instance.PlayerLevel + 1);
    }

    /// <summary>
    /// Runs every frame. Both Beginner and BeginnerPackageBtn must be nonzero; when the stored
    /// start time plus BeginnerPackageDays has passed, both flags and the start key are cleared, so
    /// later frames return at the first check.
    /// </summary>
    private void SetBeginnerMenu()
    {
        if (UTIL.PreGetIntWithDecrypt("Beginner", 0) == 0)
        {
            this.sp_obj_BeginnerIcon.SetActive(false);
            return;
        }

        if (UTIL.PreGetIntWithDecrypt("BeginnerPackageBtn", 0) == 0)
        {
            this.sp_obj_BeginnerIcon.SetActive(false);
            return;
        }

        DateTime BeginnerStartTime = Convert.ToDateTime(UTIL.PreGetStringWithDecrypt("BeginnerStartTime", null));
        DateTime BeginnerEndTime = BeginnerStartTime.AddDays(ConfigTableMgr.instance.GetConfigData("BeginnerPackageDays"));
        if (DateTime.Compare(DateTime.UtcNow, BeginnerEndTime) >= 0)
        {
            UTIL.PreSetIntWithEncrypt("Beginner", 0);
            UTIL.PreSetIntWithEncrypt("BeginnerPackageBtn", 0);
            PlayerPrefs.DeleteKey("BeginnerStartTime");

            //check end
            this.sp_obj_BeginnerIcon.SetActive(false);
        }
        else
        {
            if (!this.sp_obj_BeginnerIcon.activeSelf)
            {
                this.sp_obj_BeginnerIcon.SetActive(true);
            }

            TimeSpan timeLeft = BeginnerEndTime - DateTime.UtcNow;
            // Under one minute shows seconds, under one day hours and minutes, otherwise whole
            // days; e.g. 2 days 5 hours left shows 2.
            if (timeLeft.TotalMinutes < 1)
            {
                this.sp_txt_BeginnerPeriod.text = LocalizationMgr.GetMessage(10610, timeLeft.Seconds);
            }
            else if (timeLeft.TotalDays < 1)
            {
                this.sp_txt_BeginnerPeriod.text = LocalizationMgr.GetMessage(10609, timeLeft.Hours, timeLeft.Minutes);
            }
            else
            {
                this.sp_txt_BeginnerPeriod.text = LocalizationMgr.GetMessage(12359, timeLeft.Days);
            }
        }
    }

    /// <summary>
    /// Runs every frame. The icon shows only while the device UTC time lies within the event start
    /// and end; outside it the flag is cleared and stays false until the next EnterLobby sets it
    /// again.
    /// </summary>
    private void SetSpecialShopMenu()
    {
        if (!PlayerData.instance.m_IsSpecialShopEvent)
        {
            this.sp_obj_SpecialShopIcon.SetActive(false);
            return;
        }

        DateTime SpecialShopBeginTime = PlayerData.instance.m_SpecialShopEventStartTime;
        DateTime SpecialShopEndTime = PlayerData.instance.m_SpecialShopEventEndTime;

        if (DateTime.Compare(DateTime.UtcNow, SpecialShopBeginTime) >= 0 && DateTime.Compare(DateTime.UtcNow, SpecialShopEndTime) <= 0)
        {
            if (!this.sp_obj_SpecialShopIcon.activeSelf)
            {
                this.sp_obj_SpecialShopIcon.SetActive(true);
            }

            PlayerData.instance.m_IsSpecialShopEvent = true;

            TimeSpan timeLeft = SpecialShopEndTime - DateTime.UtcNow;
            if (timeLeft.TotalMinutes < 1)
            {
                this.sp_txt_SpecialShopPeriod.text = LocalizationMgr.GetMessage(10610, timeLeft.Seconds);
            }
            else if (timeLeft.TotalDays < 1)
            {
                this.sp_txt_SpecialShopPeriod.text = LocalizationMgr.GetMessage(10609, timeLeft.Hours, timeLeft.Minutes);
            }
            else
            {
                this.sp_txt_SpecialShopPeriod.text = LocalizationMgr.GetMessage(12359, timeLeft.Days);
            }

            //스페셜샵 종료
            if (DateTime.Compare(DateTime.UtcNow, SpecialShopEndTime) >= 0)
            {
                this.sp_obj_SpecialShopIcon.SetActive(false);
                PlayerData.instance.m_IsSpecialShopEvent = false;
            }
        }
        else
        {
            this.sp_obj_SpecialShopIcon.SetActive(false);
            PlayerData.instance.m_IsSpecialShopEvent = false;
        }
    }

    /// <summary>
    /// With UpdateRefresh false only StaminaCountAdd runs. With true, the refill countdown is
    /// drawn, and at or above max StaminaCountAdd updates the text instead; when the countdown
    /// reaches zero one heart is added locally and the next countdown begins.
    /// </summary>
    public void SetHeartInfo(bool UpdateRefresh)
    {
        /** 하트 TIME  */
        if (UpdateRefresh)
        {
            if (SteminaOnCoolTime && !UseStaminaFree)
            {
                TimeSpan PrintTime;
                if (ConfigTableMgr.instance.GetConfigData("UseStaminaRefreshUTCTime") == 0)
                {
                    // Local mode shows minutes and two-digit seconds, e.g. 4 min 7 s gives "4 :
                    // 07".
                    PrintTime = SteminaTotalTime - DateTime.Now;
                    sp_txt_staminaCount.text = String.Format("{0} : {1}", PrintTime.Minutes, String.Format("{0:00}", PrintTime.Seconds));
                    if (OldTime == 0f)
                    {
                        OldTime += PrintTime.TotalSeconds;
                    }
                }
                else
                {
                    PrintTime = this.newStaminaRemainTime - DateTime.UtcNow;
                    sp_txt_staminaCount.text = GetNewStaminaRemainTime(PrintTime);
                }

                if (PlayerData.instance.Stamina >= ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"))
                {
                    StaminaCountAdd();
                }
                else if (PrintTime.TotalSeconds <= 0)
                {
                    SteminaOnCoolTime = false;
                    PlayerData.instance.m_StaminaTime = DateTime.Now;
                    // The next UTC refill time is set StaminaChargingTime minutes ahead of the
                    // device UTC clock.
                    this.newStaminaRemainTime = DateTime.UtcNow.AddSeconds(ConfigTableMgr.instance.GetConfigData("StaminaChargingTime") * 60);
                    PlayerData.instance.Stamina++;
                    StaminaCountAdd();
                }
            }



            if (this.UseStaminaFree)
            {
                TimeSpan FreeTime = PlayerData.instance.m_StaminaFreeEndTime - DateTime.UtcNow;
                // Free stamina time shows whole hours and minutes; when it runs out the heart
                // panel falls back to the normal look.
                this.sp_txt_staminaFree.text = string.Format("{0} : {1}", (int)FreeTime.TotalHours, string.Format("{0:00}", FreeTime.Minutes));
                if (FreeTime.TotalSeconds <= 0)
                {
                    this.UseStaminaFree = false;
                    StaminaCountAdd();
                }
            }
        }
        else
        {
            StaminaCountAdd();
        }
    }

	/// <summary>
	/// Redraws the heart count and decides both flags. Below max the cooldown restarts from
	/// m_StaminaTime, after checkStaminaRefillTime in offline mode; at max the count shows MAX, and
	/// above max it shows the surplus, e.g. stamina 7 with max 5 gives " + 2".
	/// </summary>
	private void StaminaCountAdd()
	{
        if ( PlayerData.instance.Stamina < ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"))
        {
            sp_txt_stamina.text = "" + PlayerData.instance.Stamina;
        }
        else
        {
            sp_txt_stamina.text = ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina").ToString();
            sp_txt_staminaCount.text = "MAX";
        }

        TimeSpan FreeTime = PlayerData.instance.m_StaminaFreeEndTime - DateTime.UtcNow;
        if (FreeTime.TotalSeconds > 0)
        {
            this.UseStaminaFree = true;
        }
        else
        {
            this.UseStaminaFree = false;
        }

        if (PlayerData.instance.Stamina < ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina"))
        {
            if (!PlayerDataMgr.instance.OnlineMode)
            {
                OldTime = 0;
                PlayerData.instance.checkStaminaRefillTime();
            }
            SteminaTotalTime = PlayerData.instance.m_StaminaTime.AddSeconds(ConfigTableMgr.instance.GetConfigData("StaminaChargingTime") * 60);
            SteminaOnCoolTime = true;
        }
        else
        {
            SteminaOnCoolTime = false;
			int value = PlayerData.instance.Stamina - ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina");
            if (value > 0)
            {
                sp_txt_staminaCount.text = " + " + value;
            }
            OldTime = 0;
        }

        // Exactly one of the two heart backgrounds is shown, chosen by UseStaminaFree.
        this.sp_obj_HeartBg_Free.SetActive(this.UseStaminaFree);
        this.sp_obj_HeartBg.SetActive(!this.UseStaminaFree);
	}

	//게임시작시 하트에 대한 팝업 처리 에 대한 체크
	public bool NoticeLackWhenGameStartByOpenPopup(int PlayerValue, int Value)
	{
        // A free heart coupon always passes. Otherwise, when PlayerValue is below Value, this
        // returns false and offers a jump to the heart shop tab after closing every popup.
        if (PlayerData.instance.UseFreeHeartCoupon)
        {
            return true;
        }

	    if (PlayerValue < Value)
	    {
	        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50025, LocalizationMgr.GetMessage(50019))), (string str) =>
	        {
	            if (str == "Yes")
	            {
                    StageMgr.instance.CloseAllPopup();

                    //체력창 바로 이동
                    StageMgr.instance.OpenPopup("StageShop", UTIL.Hash("Type", "Heart"), (str3) =>
                     {
                     });
	            }
	        });
	        return false;
	    }
	    else
	    {
            return true;
	    }
	   
	}
	/// <summary>
	/// Colors are parsed into bytes and need at least four (RGBA); shorter input only logs an
	/// error. When outlinecolor is given, every Outline gets that color, so outline must then be
	/// non-null.
	/// </summary>
	public void TextColor(string color, Text iconname, Outline[] outline = null, string outlinecolor = "")
	{
		byte[] textcolor = TangentFramework.Utils.ConvertToByteList(color);

		byte[] outcolor = null;
		if (outlinecolor != "")
		{
			outcolor = TangentFramework.Utils.ConvertToByteList(outlinecolor);
		}
		if (textcolor.Length > 3)
		{
			Color32 color32 = new Color32(textcolor[0], textcolor[1], textcolor[2], textcolor[3]);
			iconname.color = color32;
			if (outcolor != null)
			{
				Color32 outcolor32 = new Color32(outcolor[0], outcolor[1], outcolor[2], outcolor[3]);
				for (int i = 0; i < outline.Length; ++i)
				{
					outline[i].effectColor = outcolor32;
				}
			}
		}
		else
		{
			CLog.LogError("TreasureDatail.cs 105 TextColor");
		}
	}

    /// <summary>
    /// Opens notice[count] and, on a No result, the next one, so the notices chain one after
    /// another. When count reaches the end, the matching popup step is set to Closed; an empty list
    /// closes it at once.
    /// </summary>
    public void OpenImgUrl<T>(int count, List<T> notice, string PopupName)
    {
        if (count < notice.Count)
        {
            StageMgr.instance.OpenPopup(PopupName, UTIL.Hash("Data", notice[count]), (_str) =>
            {
                if (_str == "No")
                {
                    OpenImgUrl<T>(++count, notice, PopupName);
                }
            });
        }
        else
        {
            switch (PopupName)
            {
                case "StageImgNotice":
                    popupStep_StageImageNotice = enumOpenPopupStep.Closed;
                    break;
                case "StageBM":
                    popupStep_StageEventBM = enumOpenPopupStep.Closed;
                    break;
            }
            return;
        }
    }

	/// <summary>
	/// Each value is cast to a pixel width limit in GetSortStringInfo and also picks the indent in
	/// SetTextEmpty.
	/// </summary>
	public enum SortStringTextSize
	{
		TresureSlot = 139,
		TreasureDetail = 350,
		TreasureDetailBook = 349,
        TreasureEnhance = 380,
        TreasureEvolve = 330,
        TreasureEnhanceResult = 448,
        TreasureSelect = 325,
        TreasureMulti = 378 
	}

	/// <summary>
	/// Wraps str by appending one character at a time to text.text; once preferredWidth exceeds the
	/// size limit, the line plus a newline moves into the result and the text restarts with the
	/// indent from SetTextEmpty. Characters from '&lt;' through '&gt;' are not appended, and any
	/// text already in the label starts the first line.
	/// </summary>
	public string GetSortStringInfo(Text text, string str, SortStringTextSize size)
	{
		string line = "";
		string newstr = "";


		bool IsComm = false;
		string commstr = "";
		float fshortsize = text.fontSize + 14;
		for (int i = 0; i < str.Length; ++i)
		{
			// Width is checked before each append, so a line can exceed the limit by its last
			// character.
			if (text.preferredWidth > (int)size)//139
			{
				text.text = text.text + "\n";
				line = line + text.text;
				text.text = SetTextEmpty(size);
			}

			if (str[i].ToString() == "<")
			{
				IsComm = true;
			}

			if (IsComm == true)
			{
				commstr += str[i];
			}
			else
			{
				text.text = text.text + str[i];
			}

			if (str[i].ToString() == ">")
			{
				IsComm = false;
				commstr = "";
			}
		}
		line += text.text;

		return line + "\n";
	}

	/// <summary>
	/// Returns 0 for a character not owned, 1 for the main runner, and 2 plus its slot index for a
	/// relay member, e.g. relay [null, 305] gives 3 for item 305. An owned character in neither
	/// place also gives 0.
	/// </summary>
	public int GetRunnernumber(int itemid)
	{
		int returnvalue = 0;
		List<PlayerData.UserCharacterItem> userlist = PlayerData.instance.m_RelayCharacterList;
		PlayerData.UserCharacterItem useritem = PlayerData.instance.GetUserCharacterList().Find(item => item.ItemId == itemid);

		// In tag mode the character shown by Active_CharacterController is the main runner;
		// otherwise the saved current character is.
		int id = IsOnTagUiMode ? Active_CharacterController.GetCharacterIndex() : PlayerData.instance.GetCharacterID(PlayerData.instance.m_CurCharacterUID);
		if (useritem == null)
		{
			return 0;
		}

		if (useritem.ItemId == id)
		{
			returnvalue = 1;
		}
		else if (userlist.Find(item => item != null && item.ItemId == useritem.ItemId) != null)
		{
			returnvalue = 2;
			for (int i = 0; i < userlist.Count; ++i)
			{
				if (userlist[i] != null && useritem.ItemId == userlist[i].ItemId)
					break;
				++returnvalue;
			}
		}
		return returnvalue;
	}

	/// <summary>
	/// Runner numbers 1 to 3 map to their label texts; 0 and any other number give an empty string.
	/// </summary>
	public string RunnerText(int itemid)
	{
		int listIndex = 0;
		listIndex = GetRunnernumber(itemid);

		string value = "";

		if (listIndex != 0)
		{
			switch (listIndex)
			{
				case 1:
					value = LocalizationMgr.GetMessage(10258);
					break;
				case 2:
					value = LocalizationMgr.GetMessage(10259);
					break;
				case 3:
					value = LocalizationMgr.GetMessage(10260);
					break;
			}
		}

		return value;
	}

	/// <summary>
	/// Indent placed at the start of each wrapped line; widths without a case share the five-space
	/// default.
	/// </summary>
	public string SetTextEmpty(SortStringTextSize size)
	{
		string str = "";
		switch (size)
		{
			case SortStringTextSize.TresureSlot:
			case SortStringTextSize.TreasureEvolve:
				str = "    ";
				break;
			case SortStringTextSize.TreasureEnhance:
				str = "   ";
				break;
			case SortStringTextSize.TreasureSelect:
				str = "      ";
				break;
			default:
				str = "     ";
				break;
		}

		return str;
	}

	/// <summary>
	/// Decides visibility and sprite of one lobby event icon. The guide icon shows while any open
	/// guide quest is unrewarded and takes the last LobbyIcon seen before the stop. The review icon
	/// shows when the current event quest is uncleared and listed, storing its link in
	/// ReViewEventWebViewURL.
	/// </summary>
	public void SetLobbyEventIcon(EventIconType type)
	{
		if (m_EventIcon.ContainsKey(type))
		{
			bool IsNotice = false;
			string strIcon = string.Empty;
			bool UsesAd = PlayerData.instance.m_relaytype == 1 ? true : false;
			//퀘스트의 type 여부를 가져옴
			switch (type)
			{
				case EventIconType.Guide:
                    // During a tutorial only the ad reward object is hidden, so the guide icon
                    // stays hidden too.
                    if (TutorialMgr.instance.GetCurTutorialInfo() != null)
                    {
                        this.sp_obj_AdReward.SetActive(false);
                    }
                    else
                    {
                        List<PlayerData.UserQuest> UserQuestList = PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
						List<QuestInfo> QuestList = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
						for (int i = 0; i < QuestList.Count; ++i)
						{
							//Scroll Data 예외처리(OpenLimit조건)
							bool IsOpen = PlayerData.instance.CheckOpenLimit(QuestList[i].Id);
                            PlayerData.UserQuest tempInfo = UserQuestList.Find(item => item.QuestId == QuestList[i].Id);

                            if (QuestList[i].LobbyIcon != null)
                            {
                                strIcon = QuestList[i].LobbyIcon;
                            }

							if (IsOpen)
							{
								// A quest with no user record counts as unclaimed as well.
								if (tempInfo == null || tempInfo.IsTakeReward != 1)
								{
									IsNotice = true;
									break;
								}
							}
						}

						// With m_relaytype 1 and all guide quests claimed, the ad reward is shown
						// and remembered in didCompleteGuideQuest.
						if (UsesAd)
						{
							if (IsNotice == false)
							{
								SetAdvertisementIcon(true);
                                didCompleteGuideQuest = true;
							}
						}
						else
						{
							SetAdvertisementIcon(false);
						}
					}
					break;
				case EventIconType.Review:
					Dictionary<long, CustomNetwork.QuestEventInfo> eventlist = PlayerData.instance.GetEventQuestList();
					QuestInfo info = PlayerData.instance.GetEventQuestInfo(QuestTableMgr.Quest_Type.Event);
					if (info != null)
					{
						bool IsClear = PlayerData.instance.IsClearQuest(info.Id);
						if (!IsClear)
						{
							foreach (KeyValuePair<long, CustomNetwork.QuestEventInfo> item in eventlist)
							{
								// The list is cleared for each entry, so after the loop it holds
								// only the matched link, or nothing.
								ReViewEventWebViewURL.Clear();
								if (info.Id == item.Value.QuestId)
								{
									IsNotice = true;
									ReViewEventWebViewURL.Add(item.Value.LinkURL);
									break;
								}
							}
						}
						NowEventQuestId = info.Id;
					}
					break;
				default:
					break;
			}

			// Only a non-empty icon name replaces the sprite; the review branch never sets one.
			if (!string.IsNullOrEmpty(strIcon))
			{
				m_EventIcon[type].sprite = DataMgr.instance.GetSprite(strIcon);
			}

			m_EventIcon[type].gameObject.SetActive(IsNotice);
		}
	}

	/// <summary>
	/// Shows the ad reward object when GameDefine.AdLobby is true and hides it otherwise.
	/// </summary>
	private void SetAdvertisementIcon(bool active = false)
	{
        if (GameDefine.AdLobby == false)
        {
            this.sp_obj_AdReward.SetActive(false);
            return;
        }

        this.sp_obj_AdReward.SetActive(true);
    }

	/// <summary>
	/// Sorts the list returned by GetUserCharacterList in place by the item table Sort value,
	/// ascending, then binds one list item per character, adding items only when the pool is too
	/// short.
	/// </summary>
	public void CreateListItem()
	{
		List<PlayerData.UserCharacterItem> list = PlayerData.instance.GetUserCharacterList();
		list.Sort((x, y) =>
		{
            int sortX = ItemTableMgr.instance.GetItemData(x.ItemId).Sort;
            int sortY = ItemTableMgr.instance.GetItemData(y.ItemId).Sort;
			if (sortX > sortY) { return 1; }
			else if (sortX < sortY) { return -1; }
			return 0;
		});

		for (int i = 0; i < list.Count; ++i)
		{
			if (m_CharacterList.GetList().Count <= i)
			{
				m_CharacterList.Add(sp_obj_CharHolder, "ListItemSetMyCharacter");
			}
			m_CharacterList.GetList()[i].SetCharIndex(list[i].ItemId);
			m_CharacterList.GetList()[i].SetHasCharacter(true);
			if (m_CharacterList.GetList()[i].sp_img_CharIcon != null)
			{
				m_CharacterList.GetList()[i].SelectCharacter();
			}
		}
		SetActiveDeletBtn();
	}
	/// <summary>
	/// Delete buttons show only while the selection UI is hidden and the slot is filled. The
	/// empty-run and plus images get alpha 0 for filled slots and 1 for empty ones, and choose
	/// boxes show on unlocked empty slots.
	/// </summary>
	private void SetActiveDeletBtn()
	{
		sp_obj_TagCharDelete2.SetActive(!sp_obj_SelectCharacterUI.activeSelf && CheckRelayCharacterChoice(0));
		sp_obj_TagCharDelete3.SetActive(!sp_obj_SelectCharacterUI.activeSelf && CheckRelayCharacterChoice(1));
		sp_img_EmptyRun2.color = new Color(sp_img_EmptyRun2.color.r, sp_img_EmptyRun2.color.g, sp_img_EmptyRun2.color.b, CheckRelayCharacterChoice(0) == true ? 0 : 1);
		sp_img_EmptyRun3.color = new Color(sp_img_EmptyRun2.color.r, sp_img_EmptyRun2.color.g, sp_img_EmptyRun2.color.b, CheckRelayCharacterChoice(1) == true ? 0 : 1);
		sp_img_TagPlusBtnObj2.color = new Color(sp_img_TagPlusBtnObj2.color.r, sp_img_TagPlusBtnObj2.color.g, sp_img_TagPlusBtnObj2.color.b, CheckRelayCharacterChoice(0) == true ? 0 : 1);
		sp_img_TagPlusBtnObj3.color = new Color(sp_img_TagPlusBtnObj3.color.r, sp_img_TagPlusBtnObj3.color.g, sp_img_TagPlusBtnObj3.color.b, CheckRelayCharacterChoice(1) == true ? 0 : 1);

		sp_obj_ChooseBox02.SetActive(sp_obj_LockRealy2.activeSelf == false && CheckRelayCharacterChoice(0) == false);
		sp_obj_ChooseBox03.SetActive(sp_obj_LockRealy3.activeSelf == false && CheckRelayCharacterChoice(1) == false);

	}
	/// <summary>
	/// True only when the slot exists and holds a character, so a short relay list counts as empty
	/// instead of throwing.
	/// </summary>
	private bool CheckRelayCharacterChoice(int index)
	{
		if (PlayerData.instance.m_RelayCharacterList.Count > index && PlayerData.instance.m_RelayCharacterList[index] != null)
		{
			return true;
		}
		return false;
	}

	//능력치 폰트 스킬에서 바뀜
	public void SetTitleFont(Text txt)
	{
		if (EngTiTleFont == null)
		{
			EngTiTleFont = txt.font;
		}

		if (KoreanTitleFont == null)
		{
			KoreanTitleFont = sp_txt_EpisordId.font;
		}

		switch (GameDefine.SelectedLanguage)
		{
			case LocalizationMgr.ELanguage.Korean:
				txt.font = KoreanTitleFont;
				break;
			default:
				txt.font = EngTiTleFont;
				break;
		}
	}

    /// <summary>
    /// Empty once newStaminaRemainTime is not after the server time. Under one minute it shows
    /// seconds, otherwise total hours and minutes, e.g. 1 h 5 min 30 s gives 1 and 5.
    /// </summary>
    public string GetNewStaminaRemainTime(TimeSpan printTime)
    {
        if (newStaminaRemainTime > PlayerData.instance.m_ServerDateTime)
        {
            int minutes = printTime.Minutes;
            int seconds = printTime.Seconds;
            int hours = (int)printTime.TotalHours;
            if (printTime.TotalMinutes < 1)
            {
                return LocalizationMgr.GetMessage(10621, seconds);
            }
            return LocalizationMgr.GetMessage(10620, hours, minutes);
        }
        return string.Empty;
    }

	/*애니메이션 필드 관련 관리*/
	public void CandleRandomAnimPlay()
	{
		// Random.Range with int bounds excludes the maximum, so rand is 1 to 9 and the rare clip
		// plays 1 time in 9.
		int rand = UnityEngine.Random.Range(1, 10);
		if (rand <= 1)
		{
			CandleAnim.Play("UI_Lobby_Candle2");
		}
		else
		{
			CandleAnim.Play("UI_Lobby_Candle");
		}

		UnityEngine.AnimatorClipInfo[] AniList = CandleAnim.GetCurrentAnimatorClipInfo(0);
		if (AniList.Length > 0)
		{
			AnimCheck = true;
			// Replays itself after the current clip's length, keeping one chain running; AnimCheck
			// records that a chain is scheduled.
			Invoke("CandleRandomAnimPlay", AniList[0].clip.length);
		}
		else
		{
			AnimCheck = false;
		}
	}

	private void SnailRandomAnimPlay()
	{
		// 1 to 2 plays lich2 (2 in 9), 3 to 5 Idle (3 in 9), 6 to 9 the default clip (4 in 9); the
		// method reschedules itself after the clip like the candle.
		int rand = UnityEngine.Random.Range(1, 10);
		if (rand <= 2)
		{
			SnailAnim.Play("UI_Lobby_Snail_lich2");
		}
		else if (rand <= 5)
		{
			SnailAnim.Play("UI_Lobby_Snail_Idle");
		}
		else
		{
			SnailAnim.Play("UI_Lobby_Snail");
		}

		UnityEngine.AnimatorClipInfo[] AniList = SnailAnim.GetCurrentAnimatorClipInfo(0);
		if (AniList.Length > 0)
		{
			Invoke("SnailRandomAnimPlay", AniList[0].clip.length);
		}
	}

	/// <summary>
	/// RightBtnAnim is the animator of whichever right panel SetButtonGoogleAndFacebook showed.
	/// </summary>
	private void PlayAnim_RightBtnsScrollUP()
	{
		RightBtnAnim.Play("UI_Lobby_ScrollUpAni");
	}
	private void PlayAnim_RightBtnsScrollDown()
	{
		RightBtnAnim.Play("UI_Lobby_ScrollDownAni");
	}

	/// <summary>
	/// The tag UI group slides on and off through these two fixed clip names.
	/// </summary>
	private void PlayAnim_TagUiModeOn()
	{
		TagUIModeAnim.Play("UI_Lobby_AniGroupOn");
	}
	private void PlayAnim_TagUiModeOff()
	{
		TagUIModeAnim.Play("UI_Lobby_AniGroupOff");
	}

	/// <summary>
	/// Flags which startup popups are due; PlayerPrefs hold the last shown counts and yyyyMMdd
	/// local dates. The game result step is always queued, and setting didFinishToCheckOpenPopup
	/// lets loop_manageToOpenPopup start.
	/// </summary>
	private void CheckOpenPopup()
	{
		// Attendance is due when no count is stored (0), the stored count differs from the server
		// count, or the attendance id changed.
		if (PlayerPrefs.GetInt("GetAttendance") == 0 || PlayerPrefs.GetInt("GetAttendance") != PlayerData.instance.m_AttendanceReceiveRewardCount
			|| PlayerPrefs.GetInt("GetAttendanceID") != PlayerData.instance.m_AttendanceId)
		{
			this.popupStep_StageAttendance = enumOpenPopupStep.NeedToOpen;
		}

		if (PlayerPrefs.GetInt("GetNewbieAttendance") == 0 || PlayerPrefs.GetInt("GetNewbieAttendance") != PlayerData.instance.m_NewbieAttendanceReceiveRewardCount)
		{
			// The newbie popup is queued only when the server reports a nonzero newbie count.
			if (PlayerData.instance.m_NewbieAttendanceReceiveRewardCount != 0)
			{
				this.popupStep_StageNewbieAttendance = enumOpenPopupStep.NeedToOpen;
			}
		}

		// The web view opens once per local day and only with a non-empty URL.
		if (!(PlayerPrefs.GetString("GetWebView") == (DateTime.Now.ToString("yyyyMMdd"))) && !string.IsNullOrEmpty(PlayerData.instance.m_WebViewURL))
		{
			this.popupStep_StageWebView = enumOpenPopupStep.NeedToOpen;
		}

		List<PlayerData.UserImageNotice> ImageNoticeList = PlayerData.instance.GetImageNoticeList();
		// One image notice not yet viewed today is enough to queue the image notice step.
		for (int i = 0; i < ImageNoticeList.Count; i++)
		{
			// dont show today's view
			if (PlayerPrefs.GetString("GetImgView_" + ImageNoticeList[i].UID) == (DateTime.Now.ToString("yyyyMMdd")))
			{
				continue;
			}
			this.popupStep_StageImageNotice = enumOpenPopupStep.NeedToOpen;
			break;
		}

		Dictionary<long, CustomNetwork.QuestEventInfo> QuestList = PlayerData.instance.GetEventQuestList();
		foreach (KeyValuePair<long, CustomNetwork.QuestEventInfo> item in QuestList)
		{
			QuestInfo info = QuestTableMgr.instance.GetQuestInfo(item.Value.QuestId);  //해당 이벤트 조건을 가진 퀘스트 Id 가 있는지 체크
			bool IsClear = PlayerData.instance.IsClearQuest(item.Value.QuestId);
			// Only uncleared EventBM quests not shown today queue the EventBM step.
			if (info != null && info.Type == QuestTableMgr.Quest_Type.EventBM)
			{
				if (PlayerPrefs.GetString("GetEventBM_" + item.Value.UID) != (DateTime.Now.ToString("yyyyMMdd")) && !IsClear)
				{
					this.popupStep_StageEventBM = enumOpenPopupStep.NeedToOpen;
					break;
				}
			}
		}

		this.popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.NeedToOpen;
		this.didFinishToCheckOpenPopup = true;
	}

	/// <summary>
	/// A list with at least one buddy queues the evolve popup; an earlier pending buddy is kept
	/// rather than replaced.
	/// </summary>
	private void CheckEvolveCompleteBuddy(CustomNetwork.Buddyinfo[] buddyList)
	{
		if (buddyList == null)
		{
			return;
		}
		//빌드업 다이얼로그 표시 조건.
		if (1 <= buddyList.Length)
		{
			this.popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.NeedToOpen;

			if (this.buddyInfo == null)
			{
				this.buddyInfo = buddyList[0];
			}

			this.didFinishToCheckOpenPopup = true;

		}
	}

	/// <summary>
	/// Runs every loop tick. Nothing opens while any popup is current or before the startup check.
	/// Steps are tried in a fixed order (web view, image notice, EventBM, newbie attendance,
	/// attendance, game result, evolve buddy), and only the first step not Closed is handled, so
	/// each waits for all earlier ones to close.
	/// </summary>
	private void loop_manageToOpenPopup()
	{
		//무조건 현재 스택에 다른게 없을때만 오픈해야함
		if (!string.IsNullOrEmpty(StageMgr.instance.CurPopupName))
		{
			return;
		}

		//튜토리얼 종료될때까지 기다리자.
		if (false == this.didFinishToCheckOpenPopup)
		{
			return;
		}

		//팝업 오픈전과 오픈후의 UI 갱신여부 확인.{공지, 이벤트, 등 웹뷰를 나가면 갱신됨}
		if (this.popupStep_StageWebView != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageWebView == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageWebView = enumOpenPopupStep.Opening;
				// The web view step closes only on a Close result; any other result keeps it
				// Opening and blocks the later steps.
				StageMgr.instance.OpenPopup("StageWebView", Hash("OpenType", "login"), (_str) =>
				{
					if (_str == "Close")
					{
						this.popupStep_StageWebView = enumOpenPopupStep.Closed;
					}
				});
			}
			//else popupopening or closed
		}
		else if (this.popupStep_StageImageNotice != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageImageNotice == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageImageNotice = enumOpenPopupStep.Opening;
				List<PlayerData.UserImageNotice> list = PlayerData.instance.GetImageNoticeList();
				List<PlayerData.UserImageNotice> result = new List<PlayerData.UserImageNotice>();
				// Same today filter as CheckOpenPopup, so only notices not yet viewed today are
				// chained.
				for (int i = 0; i < list.Count; i++)
				{
					// dont show today's view
					if (PlayerPrefs.GetString("GetImgView_" + list[i].UID) == (DateTime.Now.ToString("yyyyMMdd")))
					{
						continue;
					}
					result.Add(list[i]);
				}
				OpenImgUrl(count: 0, notice: result, PopupName: "StageImgNotice");
			}
			//else popupopening or closed
		}
		else if (this.popupStep_StageEventBM != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageEventBM == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageEventBM = enumOpenPopupStep.Opening;
				Dictionary<long, CustomNetwork.QuestEventInfo> QuestList = PlayerData.instance.GetEventQuestList();
				List<CustomNetwork.QuestEventInfo> result = new List<CustomNetwork.QuestEventInfo>();
				foreach (KeyValuePair<long, CustomNetwork.QuestEventInfo> item in QuestList)
				{
					QuestInfo info = QuestTableMgr.instance.GetQuestInfo(item.Value.QuestId);  //해당 이벤트 조건을 가진 퀘스트 Id 가 있는지 체크
					bool IsClear = PlayerData.instance.IsClearQuest(item.Value.QuestId);
					if (info != null && info.Type == QuestTableMgr.Quest_Type.EventBM && !IsClear)
					{
						if (PlayerPrefs.GetString("GetEventBM_" + item.Value.UID) != (DateTime.Now.ToString("yyyyMMdd")))
						{
							result.Add(item.Value);
						}
					}
				}

				// EventBmShowType 1 shows the first match, 2 up to EventBMShowCount matches, 3 one
				// random match, and any other value all of them.
				switch (ConfigTableMgr.instance.GetConfigData("EventBmShowType"))
				{
					case 1://한개만 보여주기
						if (result.Count > 0)
						{
							List<CustomNetwork.QuestEventInfo> result2 = new List<CustomNetwork.QuestEventInfo>();
							result2.Add(result[0]);
							OpenImgUrl(count: 0, notice: result2, PopupName: "StageBM");
						}
						break;

					case 2://갯수 제한 보여주기
						if (result.Count > 0)
						{
							List<CustomNetwork.QuestEventInfo> result2 = new List<CustomNetwork.QuestEventInfo>();
							for (int i = 0; i < ConfigTableMgr.instance.GetConfigData("EventBMShowCount"); ++i)
							{
								if (i < result.Count)
								{
									result2.Add(result[i]);
								}
							}
							OpenImgUrl(count: 0, notice: result2, PopupName: "StageBM");
						}
						break;

					case 3://랜덤으로 하나만 보여주기
						if (result.Count > 0)
						{
							// Integer Random.Range excludes the maximum, so every index of result
							// can be picked.
							var rand = UnityEngine.Random.Range(0, result.Count);
							List<CustomNetwork.QuestEventInfo> result2 = new List<CustomNetwork.QuestEventInfo>();
							result2.Add(result[rand]);
							OpenImgUrl(count: 0, notice: result2, PopupName: "StageBM");
						}
						break;

					default:
						OpenImgUrl(count: 0, notice: result, PopupName: "StageBM");
						break;
				}
			}
		}
		else if (this.popupStep_StageNewbieAttendance != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageNewbieAttendance == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageNewbieAttendance = enumOpenPopupStep.Opening;
				StageMgr.instance.OpenPopup("StageNewbieAttendance", null, (str) =>
				{
					if (str == "No")
					{
						// The newbie and regular attendance steps close only on a No result.
						this.popupStep_StageNewbieAttendance = enumOpenPopupStep.Closed;
					}
				});
			}
		}
		else if (this.popupStep_StageAttendance != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageAttendance == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageAttendance = enumOpenPopupStep.Opening;
				StageMgr.instance.OpenPopup("StageAttendance", null, (str) =>
				{
					if (str == "No")
					{
						this.popupStep_StageAttendance = enumOpenPopupStep.Closed;
					}
				});
			}
			//else popupopening or closed
		}
		else if (this.popupStep_CheckGameResultLeft_AndHandleIfExist != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_CheckGameResultLeft_AndHandleIfExist == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Opening;
				// The game result step closes when the manager calls back, whatever it handled.
				OngoingGameDataMgr.instance.CheckGameResultLeft_AndHandleIfExist(() =>
				{
					this.popupStep_CheckGameResultLeft_AndHandleIfExist = enumOpenPopupStep.Closed;
				});
			}
			//else popupopening or closed
		}
		else if (this.popupStep_StageEvolveCompleteBuddy != enumOpenPopupStep.Closed)
		{
			if (this.popupStep_StageEvolveCompleteBuddy == enumOpenPopupStep.NeedToOpen)
			{
				this.popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Opening;
				StageMgr.instance.OpenPopup("StageEvolveCompleteBuddy", Hash("Info", buddyInfo), (str) =>
				{
					if (str == "OK")
					{
						this.popupStep_StageEvolveCompleteBuddy = enumOpenPopupStep.Closed;
						// An OK result also drops the stored buddy, so the next lobby entry can
						// store a new one.
						this.buddyInfo = null;
					}
				});
			}
		}


		// Once the listed steps are all Closed, the startup cycle ends: tutorialEnd and
		// didFinishToCheckOpenPopup return to false until the next CheckOpenPopup or
		// CheckEvolveCompleteBuddy.
		if (this.popupStep_StageWebView == enumOpenPopupStep.Closed
			&& this.popupStep_StageAttendance == enumOpenPopupStep.Closed
			&& this.popupStep_CheckGameResultLeft_AndHandleIfExist == enumOpenPopupStep.Closed
			&& this.popupStep_StageAttendance == enumOpenPopupStep.Closed
			&& this.popupStep_StageEvolveCompleteBuddy == enumOpenPopupStep.Closed
			&& this.popupStep_StageNewbieAttendance == enumOpenPopupStep.Closed
			)
		{
			StageLobby.tutorialEnd = false;
			this.didFinishToCheckOpenPopup = false;
		}
	}

	/// <summary>
	/// Opens the URL through Android JNI as a VIEW intent. When the Google Play Store package
	/// (com.android.vending) is found, its launch intent is used with the URL as data; any
	/// exception, such as a missing package or a non-Android platform, falls back to
	/// Application.OpenURL.
	/// </summary>
	private void OpenCrossPromotion(string url)
	{
		try
		{
			// 구글 플레이가 설치된경우
			AndroidJavaObject uriClass = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", url);
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", uriClass);

			AndroidJavaObject currentActivity = NativeHelperContainer.GetAndroidActivity().Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject installedApp = currentActivity.Call<AndroidJavaObject>("getApplicationInfo", "com.android.vending", 0);

			//설치됨여부 확인
			if (installedApp.Get<string>("packageName").Equals("com.android.vending"))
			{
				intent = currentActivity.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.android.vending");
				intent.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
				intent.Call<AndroidJavaObject>("addCategory", "android.intent.category.BROWSABLE");
				intent.Call<AndroidJavaObject>("setData", uriClass);
			}
			NativeHelperContainer.GetAndroidActivity().Call("startActivity", intent);
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
			Application.OpenURL(url);
		}
	}


}
