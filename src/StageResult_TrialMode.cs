/*
 * Drives the trial-mode result screen: it shows the run's score, coin and XP totals, animates each
 * reward bonus back into its total, reveals the score-quest rows one at a time and fills an
 * episode progress gauge. An opening runs OpenPopupStageResult, then SetOpenUI, then
 * SetTreuaserInfo, which stores the bonus values in m_AnimScoreAll. InfoInit then subtracts those
 * bonuses from the shown totals and starts the count-up. From then on loop() runs every frame and
 * chains the score count-up, the coin and XP bonus coroutines (through NowAnimType and
 * AnimComplate), the row reveal and the gauge. The OK button finalizes the gauge and sends the
 * result, and OnDisable resets state so the next opening rebuilds everything.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElsarixFramework;
using System.Collections.Generic;
using System;
using System.Linq;

public class StageResult_TrialMode : Stage
{

    private Vector3 ResultPos = new Vector3(-0.09f, 3.7f, 4.5f);
    /// <summary>
    /// Upper bound, in unscaled seconds, on how long each count-up text in loop() may run before it
    /// snaps to its final value.
    /// </summary>
    private float scoreTimal = 1;

    /// <summary>
    /// Texts animated in turn by loop(); ScoreTextindex selects the one currently counting, and
    /// reaching Count ends the count-up.
    /// </summary>
    List<Text> ScoreTimerAnim = new List<Text>();
    public Text sp_txt_Title { get; set; }

    public GameObject sp_obj_NewRecordBG { get; set; }
    public Text sp_txt_Grade { get; set; }
    public Text sp_txt_GradeTitle { get; set; }
    public Text sp_txt_ScoreTitle { get; set; }
    public Text sp_txt_Score { get; set; }
    public Text sp_txt_ScoreDigit { get; set; }	//추가됨
    public Text sp_txt_Score1 { get; set; }		//추가됨 100%텍스트
    public Text sp_txt_Score2 { get; set; }		//추가됨 정적으로 보여지는 텍스트
    public GameObject sp_obj_CoinBonusBg { get; set; }
    public Text sp_txt_CoinBonusDigit { get; set; }
    public Text sp_txt_CoinTitle { get; set; }
    public Text sp_txt_Coincount { get; set; }
    public GameObject sp_obj_XPBonusBg { get; set; }
    public Text sp_txt_XPBonusDigit { get; set; }
    public Text sp_txt_XPTitle { get; set; }
    public Text sp_txt_XPcount { get; set; }
    public Text sp_txt_OKBtnTitle { get; set; }
    public GameObject sp_obj_CoinTreasure { get; set; }
    public GameObject sp_obj_TeamXPTreasure { get; set; }

    public GameObject sp_obj_CoinTreasure01 { get; set; }
    public GameObject sp_obj_CoinTreasure02 { get; set; }
    public GameObject sp_obj_CoinTreasure03 { get; set; }
    public GameObject sp_obj_CoinTreasure04 { get; set; }
    public GameObject sp_obj_CoinTreasure05 { get; set; }
    public GameObject sp_obj_CoinTreasure06 { get; set; }

    public Image sp_img_CoinTreasure_Frame01 { get; set; }
    public Image sp_img_CoinTreasure_Frame02 { get; set; }
    public Image sp_img_CoinTreasure_Frame03 { get; set; }
    public Image sp_img_CoinTreasure_Frame04 { get; set; }
    public Image sp_img_CoinTreasure_Frame05 { get; set; }
    public Image sp_img_CoinTreasure_Frame06 { get; set; }

    public Image sp_img_CoinTreasure_Icon01 { get; set; }
    public Image sp_img_CoinTreasure_Icon02 { get; set; }
    public Image sp_img_CoinTreasure_Icon03 { get; set; }
    public Image sp_img_CoinTreasure_Icon04 { get; set; }
    public Image sp_img_CoinTreasure_Icon05 { get; set; }
    public Image sp_img_CoinTreasure_Icon06 { get; set; }

    public Text sp_txt_CoinTreasure_Level01 { get; set; }
    public Text sp_txt_CoinTreasure_Level02 { get; set; }
    public Text sp_txt_CoinTreasure_Level03 { get; set; }
    public Text sp_txt_CoinTreasure_Level04 { get; set; }
    public Text sp_txt_CoinTreasure_Level05 { get; set; }
    public Text sp_txt_CoinTreasure_Level06 { get; set; }

    public GameObject sp_obj_CoinTreasure_EvolveMark01 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark02 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark03 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark04 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark05 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark06 { get; set; }

    public GameObject sp_obj_TeamXPTreasure01 { get; set; }
    public GameObject sp_obj_TeamXPTreasure02 { get; set; }
    public GameObject sp_obj_TeamXPTreasure03 { get; set; }
    public GameObject sp_obj_TeamXPTreasure04 { get; set; }
    public GameObject sp_obj_TeamXPTreasure05 { get; set; }
    public GameObject sp_obj_TeamXPTreasure06 { get; set; }

    public Image sp_img_TeamXPTreasure_Frame01 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame02 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame03 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame04 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame05 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame06 { get; set; }

    public Image sp_img_TeamXPTreasure_Icon01 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon02 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon03 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon04 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon05 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon06 { get; set; }

    public Text sp_txt_TeamXPTreasure_Level01 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level02 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level03 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level04 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level05 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level06 { get; set; }

    public GameObject sp_obj_TeamXPTreasure_EvolveMark01 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark02 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark03 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark04 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark05 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark06 { get; set; }

    public GameObject sp_obj_TreasureCoinAnimIcon { get; set; }
    public GameObject sp_obj_TreasureTeamXPAnimIcon { get; set; }

    public GameObject sp_obj_ScoreAnimPos { get; set; }
    public Text sp_txt_scoreAcc { get; set; }
    public GameObject sp_obj_Holder { get; set; }
    public Image sp_img_Gage { get; set; }
    public Text sp_txt_RewardPersent { get; set; }
    public Image sp_img_CharImg { get; set; }
    public Image sp_img_CharPiece { get; set; }
    public Text sp_txt_rewardCount { get; set; }
    public GameObject sp_obj_AddScoreScrollView { get; set; }

    /// <summary>
    /// Handle of the running bonus animation, kept so ClearUI can stop it when the screen closes.
    /// </summary>
    System.Collections.IEnumerator ScoreInCludeCoroutine;
    float ScoreNowTime;
    /// <summary>
    /// Starting max font size of sp_txt_Score2, captured in init and restored on both score texts
    /// in OnDisable.
    /// </summary>
    int BasicSize;
    List<GameObject> CoinTreasureObj = new List<GameObject>();
    List<GameObject> TeamXPTreasureObj = new List<GameObject>();
    List<Image> CoinTreasureFrame = new List<Image>();
    List<Image> TeamXPTreasureFrame = new List<Image>();
    List<Image> CoinTreasureIcon = new List<Image>();
    List<Image> TeamXPTreasureIcon = new List<Image>();
    List<Text> CoinTreasureLevel = new List<Text>();
    List<Text> TeamXPTreasureLevel = new List<Text>();
    List<GameObject> CoinTreasureEvolveMark = new List<GameObject>();
    List<GameObject> TeamXPTreasureEvolveMark = new List<GameObject>();
    /// <summary>
    /// Start positions for the flying bonus icons, indexed by the account type's integer value;
    /// InitTreasure fills entries 0 to 2 and entry 3 stays zero.
    /// </summary>
    float[] ScoreAnimXPos = new float[4];
    float[] ScoreAnimYPos = new float[4];
    bool ScoreTreasureBGOn = true;

    /// <summary>
    /// Value the count-up is currently showing; it is reset to zero each time a text finishes.
    /// </summary>
    long timerscore;

    // 결과창 ScrollView Start
    private const float listitemScoreQuestHeight = 70f;
    /// <summary>
    /// Row height plus this spacing is the distance the holder scrolls per revealed row (70 + 6 =
    /// 76 units).
    /// </summary>
    private const float holderSpacing = 6f;
    private int rewardcount;

    /// <summary>
    /// Pool of score-quest rows for the non-dynamic path; rows are created on demand and reused
    /// across openings.
    /// </summary>
    ListItemManager<ListItemScoreQuest> scoreQuestList = new ListItemManager<ListItemScoreQuest>();
    /// <summary>
    /// Rows in the order loop() reveals them.
    /// </summary>
    List<ListItemScoreQuest> newlistScoreQuest = new List<ListItemScoreQuest>();

    /// <summary>
    /// Elasticity used while rows are revealed one by one; loop() drops it to the base value once
    /// every row is shown.
    /// </summary>
    float scrollrectElasticityShow = 10f;
    float scollrectElacticityBase = 0.1f;

    /// <summary>
    /// Reveal state for the score-quest list: loop() shows one row every 0.3 s until
    /// displayScoreQuestCount reaches displayScoreQuestMaxCount.
    /// </summary>
    int displayScoreQuestCount;
    bool displayLoop;
    /// <summary>
    /// Gauge animation state: while this flag is set, dispAccScore climbs at dispAccVelocity per
    /// second toward dispAccGoalScore.
    /// </summary>
    bool disPlayAccumulatedScore;
    long dispAccScore;
    long dispAccGoalScore;
    float dispAccVelocity;
    float displayElapseTime;
    int displayScoreQuestMaxCount;
    private RectTransform holderRectTransform;
    private LoopVerticalScrollRect loopScrollrect;
    private Animation scoreMaxAnim;
    // 결과창 ScrollView End

    private bool didSetOpenUI;

    /// <summary>
    /// Run score with the score-type bonuses already subtracted (see SetInitScore), so those
    /// bonuses can be animated back in.
    /// </summary>
    long Score;		//Meter
    /// <summary>
    /// Subtracted from the score-type total when ScoreInCludeAnim writes the text passed to it.
    /// </summary>
    long Levelbouse;
    float scoreNowTimal;
    long IngameQuestScore;
    /// <summary>
    /// Index into ScoreTimerAnim of the text the count-up is currently driving.
    /// </summary>
    int ScoreTextindex;
    bool soundplay;
    /// <summary>
    /// Sum of the score-type bonus values removed by SetInitScore; it is added back into every
    /// total shown or compared below.
    /// </summary>
    long treasureScore;
    /// <summary>
    /// Used twice in loop(): as the tick interval in seconds and as the fraction of the target
    /// added per tick.
    /// </summary>
    float ScoreSpeed = 0.01f;

    bool ClosePopup;

    /// <summary>
    /// Drives the bonus chain: loop() starts a coroutine for Coin or Exp, and each coroutine moves
    /// this to the next enum value when it finishes.
    /// </summary>
    OngoingGameDataMgr.ResultAccountType NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
    /// <summary>
    /// Bonus values per account type, rebuilt by SetTreuaserInfo on each opening; SetInitScore
    /// subtracts them and ScoreInCludeAnim adds them back one entry at a time.
    /// </summary>
    Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>> m_AnimScoreAll = new Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>>();
    /// <summary>
    /// One-time setup: InitTreasure must fill the slot lists before any opening reads them, and
    /// loopScrollrect is fetched before ClearUI, which clears its cells when it is present.
    /// </summary>
    public override void init()
    {
        // ※우측상단 1회성 점수가산을 표시해줄 텍스트가 종료 후 0.1초 후에 가렸다가 재생시키기 때문에 OnStageActivated에서 LoadingOn하기전에 OpenPopupStageResult를 실행해줌.
        ScoreTimerAnim.Add(sp_txt_ScoreDigit);	//0번
        ScoreTimerAnim.Add(sp_txt_Score1);		//1번
        InitTreasure();
        BasicSize = sp_txt_Score2.resizeTextMaxSize;
        holderRectTransform = sp_obj_Holder.GetComponent<RectTransform>();
        loopScrollrect = sp_obj_AddScoreScrollView.GetComponent<LoopVerticalScrollRect>();
        ClearUI();
        LocalInit();
        scoreMaxAnim = sp_img_Gage.GetComponent<Animation>();
    }
    /// <summary>
    /// Opening as an activated stage passes false, so SetOpenUI runs the reward calculation.
    /// </summary>
    public override void OnStageActivated()
    {
        OpenPopupStageResult(false);
    }
    /// <summary>
    /// The arguments are not used; passing true skips the reward calculation in SetOpenUI.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        OpenPopupStageResult(true);
    }

    /// <summary>
    /// Positions the result character, then builds the screen once per enable. didSetOpenUI is
    /// cleared only in OnDisable, so a repeat open while enabled only repositions the character.
    /// </summary>
    private void OpenPopupStageResult(bool pastPopup = false)
    {
        MonoSingleton<TrialModeManager>.instance.SetDisplayedCharacterParentActive(true);
        MonoSingleton<TrialModeManager>.instance.SetDisplayedCharacter_ResultPositionHandler();

        // The score quest list is built only when Score is above zero. With a zero score the list
        // stays empty and IngameQuestScore stays at zero.
        if (!didSetOpenUI)
        {
            SetOpenUI(pastPopup);

            if (Score > 0)
            {
                // The dynamic path binds rows through LoopVerticalScrollRect callbacks, and the
                // other path fills a reusable pool directly; both end by setting displayLoop,
                // which starts the reveal in loop().
                if (GameDefine.DynamicScrollOn)
                {
                    SetListItemScoreQuestForDynamicScroll();
                }
                else
                {
                    SetListItemScoreQuest();
                }
            }
            didSetOpenUI = true;
        }
    }

    /// <summary>
    /// Order matters: SetTreuaserInfo must refill m_AnimScoreAll before InfoInit, because InfoInit
    /// subtracts those bonuses from the totals it displays and then starts the count-up.
    /// </summary>
    void SetOpenUI(bool pastPopUp = false)
    {
        Debug.Log("Episode isClear : " + MonoSingleton<OngoingGameDataMgr>.instance.GetClearEpisode());
        sp_obj_CoinTreasure.SetActive(true);
        sp_obj_TeamXPTreasure.SetActive(true);
        // Stops any bonus chain left over from a previous opening; loop() sets Coin again once the
        // new count-up ends.
        NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
        loopScrollrect.elasticity = scrollrectElasticityShow;

        // The reward calculation runs only on the non-popup path, before the treasure lists are
        // read.
        if (!pastPopUp)
        {
            MonoSingleton<OngoingGameDataMgr>.instance.calcExp();
            MonoSingleton<OngoingGameDataMgr>.instance.CalcRewardApplyAbilityByGameResult();
        }
        SetTreuaserInfo();

        ClosePopup = false;
        // The count-up restarts from the first text; InfoInit then clears IsLoop so loop() runs
        // it.
        ScoreTextindex = 0;
        InfoInit();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);

        // 광석이 꺼진경우 파티클 다시보이게 함 ㅡ.ㅡ;
        InGameLightManager.LightReset();
    }
    protected override void setVariable() { }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_OK":
                // If the gauge is still climbing, it is finalized first, so the clear and
                // best-score records made in SetAccumulatedScore are in place before the result is
                // sent.
                if (disPlayAccumulatedScore)
                {
                    disPlayAccumulatedScore = false;
                    SetAccumulatedScore();
                }
                // Stops the bonus coroutine and the count sound and hides the rows before the
                // result is sent.
                ClearUI();
                MonoSingleton<OngoingGameDataMgr>.instance.SendGameResultToLocal();
                break;
        }
    }

    /// <summary>
    /// Loads this run's totals with their bonuses removed, records the player's previous friend
    /// rank, switches audio and the in-game root off when leaving a non-lobby stage, and finally
    /// prepares the gauge.
    /// </summary>
    public void InfoInit()
    {
        // Must be reset before SetInitScore, which adds to it rather than assigning it.
        treasureScore = 0;
        Score = MonoSingleton<OngoingGameDataMgr>.instance.GetScore();
        // Example: a stored score of 1000 with score bonuses of 50 and 30 leaves Score = 920 and
        // treasureScore = 80.
        Score = SetInitScore(OngoingGameDataMgr.ResultAccountType.Score, Score);
        IngameQuestScore = Score > 0 ? MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore() : 0;

        Levelbouse = MonoSingleton<OngoingGameDataMgr>.instance.GetLevelBonus();
        // Clearing IsLoop starts the score count-up on the next loop() frame.
        IsLoop = false;
        long playerExp = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp;
        // The coin and XP texts start without their bonuses; ScoreInCludeAnim adds them back entry
        // by entry.
        sp_txt_XPcount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp));
        sp_txt_Coincount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin));
        CLog.Log(string.Format("StageResult InfoInit : sp_txt_XPcount.text - {0} , IsLoop - {1}, playerExp - {2}", sp_txt_XPcount.text, IsLoop, playerExp));

        PlayerData.UserFriend cur = MonoSingleton<PlayerData>.instance.GetFriendMyRank();
        // With no rank entry, or a rank of 0, the previous rank is set one past the end of the
        // friend list; for example, 7 friends gives rank 8.
        if (cur == null || cur.Rank == 0)
            MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank = MonoSingleton<PlayerData>.instance.GetFriendRankList().Count + 1;
        else
        {
            MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank = cur.Rank;
        }
        long prevBestScore = 0;
        if (cur == null)
            prevBestScore = 0;
        else
            prevBestScore = MonoSingleton<PlayerData>.instance.GetFriendMyRank().BestScroe;

        CLog.Log(string.Format("StageResult InfoInit : CurStageName - {0}", MonoSingleton<StageMgr>.instance.CurStageName));
        				
        // On leaving a non-lobby stage this cancels any pending BGM change, plays the lobby music
        // and hides the in-game root; a missing singleton is only logged.
        if (!MonoSingleton<StageMgr>.instance.CurStageName.Equals("StageLobby"))
        {
            if (ATEffectAnimator.Instance == null)
                CLog.LogError("ATEffectAnimator instance is null");
            else
                ATEffectAnimator.CancelChangeBGM();

            if (MonoSingleton<SoundMgr>.instance == null)
                CLog.LogError("SoundMgr instance is null");
            else
                SoundMgr.PlayBGM("Lobby");

            InGameRootController.SetActiveRoot(false);
        }
        // Runs last, because it reads Score, IngameQuestScore and treasureScore as set above.
        // IngameQuestScore is zero when Score is zero.
        PreSetAccumulatedScore();
    }
    /// <summary>
    /// Returns the given total minus every bonus recorded for Type, each truncated to int (12.7
    /// counts as 12). Only Score-type bonuses are also added into treasureScore, so the caller must
    /// zero it first. A type with no key returns Score unchanged.
    /// </summary>
    long SetInitScore(OngoingGameDataMgr.ResultAccountType Type, long Score)
    {
        if (m_AnimScoreAll.ContainsKey(Type))
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; ++i)
            {
                Score -= (int)m_AnimScoreAll[Type][i];
                if (Type == OngoingGameDataMgr.ResultAccountType.Score)
                    treasureScore += (int)m_AnimScoreAll[Type][i];
            }
        }
        return Score;

    }

    /// <summary>
    /// Teardown used by init, the OK button and OnDisable. The first block runs only when
    /// sp_obj_NewRecordBG is bound: it resets the gauge, stops the bonus coroutine and hides the
    /// pooled flying icons, which are kept for reuse rather than destroyed.
    /// </summary>
    void ClearUI()
    {
        if (sp_obj_NewRecordBG != null)
        {
            ClosePopup = true;
            sp_img_Gage.fillAmount = 0;
            sp_txt_RewardPersent.text = string.Empty;
            sp_obj_NewRecordBG.SetActive(false);
            // A coroutine stopped here never reaches its end, so AnimComplate stays false;
            // NowAnimType is reset to None below as well.
            if (ScoreInCludeCoroutine != null)
                StopCoroutine(ScoreInCludeCoroutine);
            ScoreInCludeCoroutine = null;
            for (int i = 0; i < m_AnimationCoinObj.Count; ++i)
            {
                m_AnimationCoinObj[i].SetActive(false);
            }
            for (int i = 0; i < m_AnimationTeamXPObj.Count; ++i)
            {
                m_AnimationTeamXPObj[i].SetActive(false);
            }
            NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
            SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "ResultScoreIncrease");

        }



        // Hides every pooled row, including rows beyond the current list length.
        for (int i = 0; i < scoreQuestList.GetList().Count; i++)
        {
            scoreQuestList.GetList()[i].gameObject.SetActive(false);
        }
        if (loopScrollrect != null)
        {
            loopScrollrect.ClearCells();
        }
    }



    /// <summary>
    /// Coin lists are filled in slot order 01 to 06, while each team XP list is filled in reverse,
    /// 06 to 01. So bonus entry 0 maps to coin slot 01 but to XP slot 06. Within a type, all lists
    /// share index order, so the frame, icon and evolve mark at index i belong to the same slot.
    /// </summary>
    private void InitTreasure()
    {
        // Per-type icon start positions; ScoreInCludeAnim uses X as the local start and Y only
        // when it clones a new icon.
        ScoreAnimXPos[0] = 160;
        ScoreAnimYPos[0] = 0;
        ScoreAnimXPos[1] = 66;
        ScoreAnimYPos[1] = -6;
        ScoreAnimXPos[2] = -104;
        ScoreAnimYPos[2] = -3.3f;
        CoinTreasureObj.Add(sp_obj_CoinTreasure01);
        CoinTreasureObj.Add(sp_obj_CoinTreasure02);
        CoinTreasureObj.Add(sp_obj_CoinTreasure03);
        CoinTreasureObj.Add(sp_obj_CoinTreasure04);
        CoinTreasureObj.Add(sp_obj_CoinTreasure05);
        CoinTreasureObj.Add(sp_obj_CoinTreasure06);

        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure06);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure05);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure04);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure03);

        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure02);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure01);

        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame01);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame02);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame03);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame04);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame05);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame06);

        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame06);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame05);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame04);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame03);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame02);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame01);

        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon01);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon02);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon03);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon04);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon05);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon06);

        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon06);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon05);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon04);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon03);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon02);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon01);

        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level01);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level02);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level03);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level04);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level05);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level06);

        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level06);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level05);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level04);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level03);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level02);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level01);

        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark01);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark02);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark03);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark04);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark05);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark06);

        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark06);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark05);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark04);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark03);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark02);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark01);

    }

    /// <summary>
    /// Walks the account types from Score to Exp, clears each type's stored bonuses, then shows one
    /// slot per bonus entry and records its value. The Score pass comes first while the local lists
    /// are still empty, so it records values without touching any slot.
    /// </summary>
    void SetTreuaserInfo()
    {
        List<GameObject> iconList = new List<GameObject>();
        List<Image> Itemframe = new List<Image>();
        List<Image> ItemIcon = new List<Image>();
        List<Text> Itemlevel = new List<Text>();
        List<GameObject> EvloveMark = new List<GameObject>();

        for (OngoingGameDataMgr.ResultAccountType Type = OngoingGameDataMgr.ResultAccountType.Score; Type <= OngoingGameDataMgr.ResultAccountType.Exp; ++Type)
        {
            List<OngoingGameDataMgr.ResultAccount> TreasrueInfo = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(Type);
            // The key is kept even when the list below is null, which leaves an empty value list
            // that SetInitScore treats as no bonuses.
            if (m_AnimScoreAll.ContainsKey(Type))
                m_AnimScoreAll[Type].Clear();
            if (TreasrueInfo != null)
            {
                switch (Type)
                {
                    case OngoingGameDataMgr.ResultAccountType.Score:
                        {
                            break;
                        }
                    case OngoingGameDataMgr.ResultAccountType.Coin:
                        iconList = CoinTreasureObj;
                        Itemframe = CoinTreasureFrame;
                        ItemIcon = CoinTreasureIcon;
                        EvloveMark = CoinTreasureEvolveMark;
                        break;
                    case OngoingGameDataMgr.ResultAccountType.Exp:
                        iconList = TeamXPTreasureObj;
                        Itemframe = TeamXPTreasureFrame;
                        ItemIcon = TeamXPTreasureIcon;
                        EvloveMark = TeamXPTreasureEvolveMark;
                        break;
                }
                if (!m_AnimScoreAll.ContainsKey(Type))
                    m_AnimScoreAll[Type] = new List<float>();
                // Every slot of the type is hidden first, so slots beyond this run's entry count
                // stay hidden.
                for (int i = 0; i < iconList.Count; ++i)
                {
                    iconList[i].SetActive(false);
                }
                for (int i = 0; i < TreasrueInfo.Count; ++i)
                {
                    ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasrueInfo[i].ItemId);
                    // Entries beyond the six slots still have their values recorded below and are
                    // animated, but get no slot.
                    if (iconList.Count > i)
                    {
                        iconList[i].SetActive(true);
                        if (Info.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
                        {
                            // The owned treasure is found by UID to choose between the evolved and
                            // normal icon and to set the evolve mark.
                            PlayerData.UserTreasureItem item = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item1 => item1.UID == TreasrueInfo[i].UID);
                            MonoSingleton<TrialModeManager>.instance.SetIcon_ItemIconColorSet_Handler(Info.Grade, Itemframe[i], null, Info.ItemId);
                            ItemIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(item.IsEvolve == 1 ? Info.EvloveIcon : Info.Icon);
                            EvloveMark[i].SetActive(item.IsEvolve == 1 ? true : false);
                        }
                        else
                        {
                            // Non-treasure rewards use the grade-0 frame and never show an evolve
                            // mark.
                            MonoSingleton<TrialModeManager>.instance.SetIcon_ItemIconColorSet_Handler(0, Itemframe[i], null, -1);
                            ItemIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(Info.Icon);
                            EvloveMark[i].SetActive(false);
                        }
                    }
                    m_AnimScoreAll[Type].Add(TreasrueInfo[i].Value);
                }
            }
        }
    }

    /// <summary>
    /// Flying icons cloned by ScoreInCludeAnim; they are kept between runs, reused, and hidden by
    /// ClearUI.
    /// </summary>
    List<GameObject> m_AnimationCoinObj = new List<GameObject>();
    List<GameObject> m_AnimationTeamXPObj = new List<GameObject>();
    /// <summary>
    /// Starts true so loop() counts nothing before InfoInit clears it.
    /// </summary>
    bool IsLoop = true;
    /// <summary>
    /// Set when the count-up or a bonus coroutine finishes; together with NowAnimType it tells
    /// loop() to start the next bonus animation.
    /// </summary>
    bool AnimComplate;
    /// <summary>
    /// Per-frame driver for three independent animations: the score count-up followed by the coin
    /// and XP bonus chain, the timed reveal of score-quest rows, and the accumulated-score gauge.
    /// </summary>
    public override void loop()
    {
        base.loop();
        // Nothing is counted while Score is zero, so this block never sets NowAnimType to Coin and
        // the bonus chain is not started from here.
        if (IsLoop == false && Score != 0)//IsLoop는 데이터 Init
        {
            long ScoreM = 0;//미터 점수
            // Text 0 counts the bare score; text 1 counts the full total, including quest and
            // treasure bonuses.
            if (ScoreTextindex == 0)
                ScoreM = Score;
            else
                ScoreM = Score + IngameQuestScore + treasureScore;
            if (!soundplay)
            {
                soundplay = true;
                SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "ResultScoreIncrease");
            }
            // Counting continues while the one-second cap has not been reached and the shown value
            // is below the target.
            if (scoreNowTimal <= scoreTimal && ScoreM > timerscore)
            {
                scoreNowTimal += Time.unscaledDeltaTime;
                // A frame that adds time does not also step, so at normal frame rates a step lands
                // every other frame. Example: ScoreM = 5000 gives steps of 50, and at 60 fps about
                // 30 steps fit in the cap, so the text reaches about 1,500 and then jumps to
                // 5,000. With ScoreM under 100 the step is 0 and the text stays at 0 until the
                // cap.
                if (ScoreNowTime < ScoreSpeed)
                    ScoreNowTime += Time.unscaledDeltaTime;
                else
                {
                    ScoreNowTime = 0;

                    if (ScoreM > timerscore + (long)(ScoreM * ScoreSpeed))
                        timerscore += (long)(ScoreM * ScoreSpeed);
                }

                ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", timerscore);
                if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    sp_txt_Score2.text = string.Format("{0:#,##0}", timerscore);
            }
            else
            {
                // The cap was reached or the target was hit: show the exact final value, reset the
                // counters and move to the next text.
                scoreNowTimal = 0;
                timerscore = 0;
                ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", ScoreM);
                if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    sp_txt_Score2.text = string.Format("{0:#,##0}", ScoreM);
                ScoreTextindex++;
                // Re-arms the sound so it plays again for the second count-up.
                if (ScoreTextindex == 1 && ScoreM > 0)
                    soundplay = false;
                // After the last text the count-up ends and the bonus chain begins with coins.
                if (ScoreTextindex >= ScoreTimerAnim.Count)
                {
                    ScoreTextindex = 0;
                    IsLoop = true;
                    soundplay = false;
                    SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "ResultScoreIncrease");
                    NowAnimType = OngoingGameDataMgr.ResultAccountType.Coin;
                    AnimComplate = true;
                }
            }
        }
        // ScoreInCludeAnim clears AnimComplate before its first yield, so each bonus coroutine is
        // started only once. After Exp, the coroutine moves NowAnimType past Exp, which matches
        // neither branch, so the chain stops.
        if (AnimComplate && NowAnimType != OngoingGameDataMgr.ResultAccountType.None)
        {
            long AddScore = 0;
            if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Coin)
            {
                // The starting figure is the stored coin total minus all coin bonuses, the same
                // value InfoInit displayed.
                AddScore = SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin);
                ScoreInCludeCoroutine = ScoreInCludeAnim(AddScore, NowAnimType, sp_txt_Coincount, m_AnimationCoinObj, sp_obj_TreasureCoinAnimIcon, CoinTreasureObj);
                StartCoroutine(ScoreInCludeCoroutine);
            }
            else if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Exp)
            {
                AddScore = SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp);
                ScoreInCludeCoroutine = ScoreInCludeAnim(AddScore, NowAnimType, sp_txt_XPcount, m_AnimationTeamXPObj, sp_obj_TreasureTeamXPAnimIcon, TeamXPTreasureObj);
                StartCoroutine(ScoreInCludeCoroutine);
            }
        }

        if (displayLoop)
        {
            // Uses scaled time, unlike the count-up, which uses unscaled time.
            displayElapseTime += Time.deltaTime;

            if (displayElapseTime >= 0.3f)
            {
                if (displayScoreQuestCount < displayScoreQuestMaxCount)
                {
                    // From the third row on, the holder is pushed up one row per reveal; for
                    // example, at count 3 its Y becomes 76 × 2 = 152.
                    if (displayScoreQuestCount > 1)
                    {
                        holderRectTransform.anchoredPosition = new Vector2(holderRectTransform.rect.x, (listitemScoreQuestHeight + holderSpacing) * (displayScoreQuestCount - 1));
                    }
                    // newlistScoreQuest is filled by both list setup paths, in display order.
                    if(displayScoreQuestCount < newlistScoreQuest.Count)
                    {
                        newlistScoreQuest[displayScoreQuestCount].gameObject.SetActive(true);
                    }
                    displayScoreQuestCount++;
                    displayElapseTime = 0;
                }
                else
                {
                    // After the last row, elasticity returns to the base value and the scroll's
                    // item count is set to the full list.
                    loopScrollrect.elasticity = scollrectElacticityBase;
                    loopScrollrect.ChangeTotalCount(displayScoreQuestMaxCount);
                    displayLoop = false;
                }
            }
        }

        // Example: 800 stored plus 400 gained gives a velocity of 200 per second, so the gauge
        // reaches 1,200 in about two seconds unless it passes the goal first. Either limit
        // finalizes the gauge through SetAccumulatedScore.
        if (Score > 0 && disPlayAccumulatedScore)
        {
            dispAccScore += (long)(Time.deltaTime * dispAccVelocity);
            if (dispAccScore < MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(MonoSingleton<PlayerData>.instance.CurEpisodeID) + Score + IngameQuestScore + treasureScore)
            {
                if (dispAccScore <= dispAccGoalScore)
                {
                    sp_img_Gage.fillAmount = (float)dispAccScore / (float)dispAccGoalScore;
                    sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", dispAccScore, dispAccGoalScore);
                }
                else
                {
                    SetAccumulatedScore();
                    disPlayAccumulatedScore = false;
                }
            }
            else
            {
                SetAccumulatedScore();
                disPlayAccumulatedScore = false;
            }
        }
    }

    /// <summary>
    /// Starts from _score, the total without bonuses. For each recorded bonus entry it flies a
    /// batch of icons, waits, adds that entry to _score, rewrites txt and hides the entry's slot.
    /// With no recorded entries, or with _score at zero, it skips straight to advancing
    /// NowAnimType.
    /// </summary>
    IEnumerator ScoreInCludeAnim(long _score, OngoingGameDataMgr.ResultAccountType Type, Text txt, List<GameObject> IconList, GameObject Icon, List<GameObject> TreasureListObject)
    {

        // This runs synchronously inside StartCoroutine, so loop() sees the flag cleared on the
        // same frame.
        AnimComplate = false;
        if (m_AnimScoreAll.ContainsKey(Type) && _score != 0)
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; ++i)
            {
                float StartPos = ScoreAnimXPos[(int)Type];
                // Coin and XP batches use 12 icons and score batches use 6; the pool only grows,
                // so a list that is already larger is used whole.
                int IconCount = 12;
                if (Type == OngoingGameDataMgr.ResultAccountType.Score)
                    IconCount = 6;
                while (IconList.Count < IconCount)
                {
                    IconList.Add(Instantiate(Icon, new Vector3(StartPos, ScoreAnimYPos[(int)Type], 0), Quaternion.identity) as GameObject);
                    Radical.SetParent(IconList[IconList.Count - 1], Icon.transform.parent.gameObject);
                    IconList[IconList.Count - 1].SetActive(false);
                }
                // Icons appear one every 0.1 s, so a 12-icon batch plus the 0.2 s pause takes 1.4
                // s per bonus entry.
                for (int j = 0; j < IconList.Count; ++j)
                {
                    Vector3 pos = sp_obj_ScoreAnimPos.gameObject.transform.position;
                    pos = pos.normalized;
                    Vector3 MyPos = new Vector3(StartPos, 0, 0);
                    IconList[j].transform.localPosition = MyPos;
                    IconList[j].SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.2f);
                _score += (int)m_AnimScoreAll[Type][i];
                if (Type == OngoingGameDataMgr.ResultAccountType.Score)
                {
                    // For the score type, the passed text shows the total minus Levelbouse, while
                    // both score texts show the full total.
                    txt.text = string.Format("{0:#,##0}", _score - Levelbouse);
                    sp_txt_Score1.text = sp_txt_Score2.text = string.Format("{0:#,##0}", _score);
                }
                else
                    txt.text = string.Format("{0:#,##0}", _score);
                for (int j = 0; j < IconList.Count; ++j)
                {
                    IconList[j].SetActive(false);
                }
                // TreasureListObject is indexed by bonus entry. The coin and XP lists hold six
                // slots; entries past them have no slot to hide.
                if (i < TreasureListObject.Count)
                    TreasureListObject[i].SetActive(false);
            }
        }
        // Advances to the next account type even when no entries were animated, so the chain
        // always moves on.
        NowAnimType = NowAnimType + 1;
        AnimComplate = true;
    }
    /// <summary>
    /// Pulses both score texts within single frames: up, then after 0.1 s back down. With both max
    /// sizes at 40, the first loop raises them one step at a time to 80, and the second lowers them
    /// to 40, since size2 is half of the enlarged size. Each step writes sp_txt_Score1's size plus
    /// or minus one into both texts.
    /// </summary>
    IEnumerator ScoreEffect()
    {
        int size = sp_txt_Score2.resizeTextMaxSize * 2;
        int k;
        while (size > sp_txt_Score2.resizeTextMaxSize)
        {
            sp_txt_Score1.resizeTextMaxSize = (sp_txt_Score2.resizeTextMaxSize = (k = sp_txt_Score1.resizeTextMaxSize + 1));
        }
        yield return new WaitForSeconds(0.1f);
        int size2 = sp_txt_Score2.resizeTextMaxSize / 2;
        while (size2 < sp_txt_Score2.resizeTextMaxSize)
        {
            sp_txt_Score1.resizeTextMaxSize = (sp_txt_Score2.resizeTextMaxSize = (k = sp_txt_Score1.resizeTextMaxSize - 1));
        }
    }
#region ScoreQuestListItem
    /// <summary>
    /// Resets state for the next opening: font sizes go back to BasicSize, the texts go to 0, and
    /// didSetOpenUI is cleared so OpenPopupStageResult rebuilds the screen.
    /// </summary>
    void OnDisable()
    {
        ClearUI();
        if (sp_txt_Score2 != null)
        {
            sp_txt_Score2.resizeTextMaxSize = sp_txt_Score1.resizeTextMaxSize = BasicSize;
            sp_txt_Score1.text = sp_txt_Score2.text = sp_txt_ScoreDigit.text = "0";
        }
        didSetOpenUI = false;
        displayLoop = false;
        displayScoreQuestCount = 0;
    }
    // 결과창 ScrollView Start
 #region Not using LoopScrollRect
     void SetListItemScoreQuest()
    {
        // Fills pooled rows with successful quests first, then score-type treasures, and creates
        // rows only when the pool is short. Every pooled row, including leftovers from a longer
        // earlier list, is hidden and queued; loop() reveals only the first
        // displayScoreQuestMaxCount of them.
        newlistScoreQuest.Clear();
        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int questCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int treasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        // 없으면 생성
        for (int i = 0; i < questCount; ++i)
        {
            if (scoreQuestList.GetList().Count <= i)
                scoreQuestList.Add(sp_obj_Holder, "ListItemScoreQuest");

            ListItemScoreQuest newListItem = scoreQuestList.GetList()[i];
            var quest = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().ElementAt(i);
            // A quest row carries no treasure and a value of 0.
            newListItem.Set(quest.Value, null, 0);

        }
        for (int i = questCount; i < questCount + treasureCount; ++i)
        {
            if (scoreQuestList.GetList().Count <= i)
                scoreQuestList.Add(sp_obj_Holder, "ListItemScoreQuest");

            // Treasure rows are matched to the player's owned treasure by UID and show the bonus
            // value.
            PlayerData.UserTreasureItem uti = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item => item.UID == ScoreTreasureList[i - questCount].UID);
            scoreQuestList.GetList()[i].Set(null, uti, ScoreTreasureList[i - questCount].Value);
        }
        displayScoreQuestMaxCount = questCount + treasureCount;
        for (int i = 0; i < scoreQuestList.GetList().Count; i++)
        {
            scoreQuestList.GetList()[i].gameObject.SetActive(false);
            newlistScoreQuest.Add(scoreQuestList.GetList()[i]);
        }
        IngameQuestScore = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore();
        displayLoop = true;

    }
 #endregion Not using LoopScrollRect
    // 결과창 ScrollView End
 #region LoopScrollRect
    void SetListItemScoreQuestForDynamicScroll()
    {
        // Uses the same row order as the pooled path, but rows are created and filled by
        // LoopVerticalScrollRect through the two callbacks below. Init is used only while the
        // holder has no children; later openings refresh the existing cells. newlistScoreQuest
        // fills up as setItemData binds cells.
        newlistScoreQuest.Clear();
        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int questCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int treasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        loopScrollrect.ChangeTotalCount(questCount + treasureCount);

        if (sp_obj_Holder.transform.childCount <= 0)
        {
            loopScrollrect.Init(questCount + treasureCount, InstantiateItemForDynamicScroll, setItemData);
        }
        else
        {
            loopScrollrect.RefreshScroll();
        }
        displayScoreQuestMaxCount = questCount + treasureCount;
        IngameQuestScore = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore();
        displayLoop = true;

    }

    /// <summary>
    /// Factory passed to loopScrollrect.Init: clones the row prefab, prepares it, parents it to the
    /// holder and forces unit scale after parenting.
    /// </summary>
    RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform trList = null;
        GameObject obj = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemScoreQuest", "ListItemScoreQuest", false);
        GameObject newListItemObj = Instantiate(obj, new Vector3(0,0,0), Quaternion.identity) as GameObject;
        ListItemScoreQuest newListItem = newListItemObj.GetComponent<ListItemScoreQuest>();
        newListItem.PreSetProperty();
        Radical.SetParent(newListItemObj.transform, sp_obj_Holder);
        newListItemObj.transform.localScale = new Vector3(1, 1, 1);
        trList = newListItemObj.transform as RectTransform;
        return trList;
    }

    /// <summary>
    /// Binding callback: indices below questCount give quest rows, and the next treasureCount
    /// indices give treasure rows; for example, with 3 quests and 2 treasures, index 4 maps to
    /// treasure 1. The cell is hidden and queued so loop() can reveal it, and the lists are fetched
    /// again on every call.
    /// </summary>
    void setItemData(GameObject _obj, int _index)
    {
        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int questCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int treasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        ListItemScoreQuest listScpQuest = _obj.transform.GetComponent<ListItemScoreQuest>();
        if (_index < questCount)
        {
            listScpQuest.Set(MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().ElementAt(_index).Value, null, 0);
        }
        else if (_index >= questCount && _index < questCount + treasureCount)
        {
            PlayerData.UserTreasureItem uti = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item => item.UID == ScoreTreasureList[_index - questCount].UID);
            listScpQuest.Set(null, uti, ScoreTreasureList[_index - questCount].Value);
        }
        _obj.SetActive(false);
        newlistScoreQuest.Add(listScpQuest);
    }
 #endregion LoopScrollRect
#endregion ScoreQuestListItem

    /// <summary>
    /// Sets the gauge's starting point from the stored episode accumulated score and chooses the
    /// goal. Velocity is half of this run's gains, so the climb takes about two seconds. A gauge
    /// that is already full is finalized at once instead of animated.
    /// </summary>
    void PreSetAccumulatedScore()
    {
        int myEpisodeAccScore = MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(MonoSingleton<PlayerData>.instance.CurEpisodeID);
        dispAccScore = myEpisodeAccScore;

        dispAccVelocity = (Score + IngameQuestScore + treasureScore) / 2f;
        float gage;
        EpisodeInfo curEpisodeInfo = MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeInfo();

        // 임시 조건 추가
        bool qcFlag = true;
        for (int i = 0; i < curEpisodeInfo.OpenCondition.Length; i++)
        {
            QuestInfo qInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(curEpisodeInfo.OpenCondition[i]);
            if (qInfo != null)
            {
                PlayerData.UserQuest qData = MonoSingleton<PlayerData>.instance.GetQuestData(qInfo.Id);
                if (qData == null || qData.Value < qInfo.Postcondition.Value)
                {
                    qcFlag = false;
                    break;
                }
            }
        }
 
        // 마지막 스테이지의 경우 최대스테이지라 CumulativeScore2가져와서 총거리가 덜나옴. 강제로 클리어처리.
        if (MonoSingleton<EpisodeTableMgr>.instance.IsLastEpisode())
        {
            qcFlag = true;
        }
        {
            // With unmet quests and CumulativeScore1 not yet passed, the goal is CumulativeScore1.
            // Otherwise the goal is CumulativeScore2, and the shown count is capped at it.
            // Example: 300 stored against a CumulativeScore1 of 1000 fills the gauge to 0.3.
            if (!qcFlag && curEpisodeInfo.CumulativeScore1 >= myEpisodeAccScore) // episode clear score
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myEpisodeAccScore, curEpisodeInfo.CumulativeScore1);
                gage = (float)myEpisodeAccScore / (float)curEpisodeInfo.CumulativeScore1;
                sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite("icon_EposodeKey");
                sp_img_CharPiece.enabled = false;
                dispAccGoalScore = curEpisodeInfo.CumulativeScore1;
            }
            else
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", ((myEpisodeAccScore <= curEpisodeInfo.CumulativeScore2) ? myEpisodeAccScore : curEpisodeInfo.CumulativeScore2), curEpisodeInfo.CumulativeScore2);
                gage = (float)myEpisodeAccScore / (float)curEpisodeInfo.CumulativeScore2;
                    // new item icon, amount
                    sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(curEpisodeInfo.RewardItemId).Icon);
                    sp_img_CharPiece.enabled = true;
                    dispAccGoalScore = curEpisodeInfo.CumulativeScore2;
            }
        }
        
        sp_img_Gage.fillAmount = gage;
        // A full gauge plays the max animation; otherwise the animation is stopped and the tint is
        // reset to white.
        if (gage >= 1)
        {
            scoreMaxAnim.Play("scoreMax");
        }
        else
        {
            scoreMaxAnim.Stop();
            sp_img_Gage.color = Color.white;
        }

        if (gage < 1)
        {
            disPlayAccumulatedScore = true;
        }
        else
        {
            SetAccumulatedScore();
        }
    }

    /// <summary>
    /// Writes the final gauge state with this run's gains included and records the matching quest
    /// behaviors.
    /// </summary>
    void SetAccumulatedScore()
    {
        // Stored episode total plus all of this run's gains; for example, 800 + 300 = 1,100.
        long myEpisodeAccScore = MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(MonoSingleton<PlayerData>.instance.CurEpisodeID) + Score + IngameQuestScore + treasureScore;
        float gage;
        EpisodeInfo curEpisodeInfo = MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeInfo();

        // 임시 조건 추가
        bool qcFlag = true;
        for (int i = 0; i < curEpisodeInfo.OpenCondition.Length; i++)
        {
            QuestInfo qInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(curEpisodeInfo.OpenCondition[i]);
            if (qInfo != null)
            {
                PlayerData.UserQuest qData = MonoSingleton<PlayerData>.instance.GetQuestData(qInfo.Id);
                if (qData == null || qData.Value < qInfo.Postcondition.Value)
                {
                    qcFlag = false;
                    break;
                }
            }
        }
        // 마지막 스테이지의 경우 최대스테이지라 CumulativeScore2가져와서 총거리가 덜나옴. 강제로 클리어처리.
        if (MonoSingleton<EpisodeTableMgr>.instance.IsLastEpisode())
        {
            qcFlag = true;
        }

        {
            // Reaching CumulativeScore1 with unmet quests marks the episode clear and returns
            // early, which also skips the best-score check below. With 1,100 against 1,000 this
            // branch is taken, and equality also lands here.
            if (curEpisodeInfo.CumulativeScore1 <= myEpisodeAccScore && !qcFlag)
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myEpisodeAccScore, curEpisodeInfo.CumulativeScore1);
                sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite("icon_ingame_Clear");
                sp_img_Gage.fillAmount = 1;

                MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.Achieve_Episode);
                MonoSingleton<OngoingGameDataMgr>.instance.SetClearEpisode(true);
                return;
            }
            else if (curEpisodeInfo.CumulativeScore1 >= myEpisodeAccScore && !qcFlag)
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myEpisodeAccScore, curEpisodeInfo.CumulativeScore1);
                gage = (float)myEpisodeAccScore / (float)curEpisodeInfo.CumulativeScore1;
                sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite("icon_EposodeKey");
                sp_img_CharPiece.enabled = false;
                sp_txt_rewardCount.gameObject.SetActive(false);
            }
            else
            {
                // Quests met, or last episode: the goal is CumulativeScore2, shown with its reward
                // item icon and amount.
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", myEpisodeAccScore <= curEpisodeInfo.CumulativeScore2 ? myEpisodeAccScore : curEpisodeInfo.CumulativeScore2, curEpisodeInfo.CumulativeScore2);
                gage = (float)myEpisodeAccScore / (float)curEpisodeInfo.CumulativeScore2;
                sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(curEpisodeInfo.RewardItemId).Icon);
                sp_img_CharPiece.enabled = true;
                sp_txt_rewardCount.text = "x" + curEpisodeInfo.RewardAmount.ToString();
                sp_txt_rewardCount.gameObject.SetActive(true);
            }
        }
        

        sp_img_Gage.fillAmount = gage;
        if (gage >= 1)
        {
            scoreMaxAnim.Play("scoreMax");
        }
        else
        {
            scoreMaxAnim.Stop();
            sp_img_Gage.color = Color.white;
        }
       
        // Records a best-score behavior when this run's total beats the stored best for the
        // episode.
        if (Score + IngameQuestScore + treasureScore > MonoSingleton<PlayerData>.instance.GetMyEpisode_BestScore(MonoSingleton<PlayerData>.instance.CurEpisodeID))
            MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.UpBestScore);
    }

    /// <summary>
    /// Fills the static labels from localization ids; the score label and the score title share the
    /// same message.
    /// </summary>
    void LocalInit()
    {
        sp_txt_CoinTitle.text = LocalizationMgr.GetMessage(11103);
        sp_txt_XPTitle.text = LocalizationMgr.GetMessage(11104);
        sp_txt_Score.text = LocalizationMgr.GetMessage(11107);
        sp_txt_ScoreTitle.text = LocalizationMgr.GetMessage(11107);
        sp_txt_OKBtnTitle.text = LocalizationMgr.GetMessage(10000);
        sp_txt_scoreAcc.text = LocalizationMgr.GetMessage(70039);
    }
}
