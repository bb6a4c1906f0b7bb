/*
 * Runs the result screen shown after a game. A normal episode gets an animated result: the score
 * counts up, the coin and team XP treasures are added one by one with flying icons, quest and
 * treasure score rows appear one at a time, and an accumulated-score gauge fills. A bonus-map
 * episode gets a static gold result instead. Activation or popup opening picks the path, and the
 * normal path waits for a ranking-list reply before SetOpenUI fills m_AnimScoreAll through
 * SetTreuaserInfo, after which InfoInit takes the treasure shares out of the score, coin and XP
 * values. The per-frame loop then runs phases through shared flags: IsLoop gates the two-text
 * count-up, NowAnimType and AnimComplate hand off to the ScoreInCludeAnim coroutine for Coin and
 * then Exp, displayLoop reveals rows, and disPlayAccumulatedScore moves the gauge until
 * SetAccumulatedScore settles it.
 */
using UnityEngine;
using ElsarixFramework;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TangentFramework.Soc;
using UnityEngine.UI;
using TangentFramework.Purshase;
using System;

/// <summary>
/// One instance holds a result screen's state between calls. The lists and flags declared further
/// down are shared by init, the two open paths, loop and the coroutine, and OnDisable resets the
/// ones that must start fresh on the next opening.
/// </summary>
public class StageResult : Stage
{
    public const string stageObjectName = "StageResult";

    /// <summary>
    /// Nothing in this class assigns the sp_ UI references, and init and every later method read
    /// them as already set, so they must be assigned before init runs.
    /// </summary>
    public UnityEngine.UI.Text sp_txt_Title { get; set; }
    public GameObject sp_obj_NewRecordBG { get; set; }
    public UnityEngine.UI.Text sp_txt_Grade { get; set; }
    public UnityEngine.UI.Text sp_txt_GradeTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_ScoreTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_Score { get; set; }
    /// <summary>
    /// Count-up target for the base score, which is ScoreTimerAnim index 0. sp_txt_Score1 is index
    /// 1 and counts the full total, and each value it gets is copied into sp_txt_Score2.
    /// </summary>
    public UnityEngine.UI.Text sp_txt_ScoreDigit { get; set; }
    public UnityEngine.UI.Text sp_txt_Score1 { get; set; }
    public UnityEngine.UI.Text sp_txt_Score2 { get; set; }

    /// <summary>
    /// Coin and team XP rows. Their count texts start without the treasure share, and
    /// ScoreInCludeAnim adds that share back one treasure at a time.
    /// </summary>
    public GameObject sp_obj_CoinBonusBg { get; set; }
    public UnityEngine.UI.Text sp_txt_CoinBonusDigit { get; set; }
    public UnityEngine.UI.Text sp_txt_CoinTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_Coincount { get; set; }
    public UnityEngine.UI.Image sp_img_CoinIcon { get; set; }

    public GameObject sp_obj_XPBonusBg { get; set; }
    public UnityEngine.UI.Text sp_txt_XPBonusDigit { get; set; }
    public UnityEngine.UI.Text sp_txt_XPTitle { get; set; }
    public UnityEngine.UI.Text sp_txt_XPcount { get; set; }

    public UnityEngine.UI.Text sp_txt_OKBtnTitle { get; set; }

    // GoldMap
    public GameObject sp_obj_GoldResult { get; set; }
    /// <summary>
    /// On a bonus map this is shown only for a non-IsBMOEpisode episode whose ongoing game data
    /// reports it cleared.
    /// </summary>
    public GameObject sp_obj_GoldClear { get; set; }
    public GameObject sp_obj_AccumulatedScore { get; set; }
    public UnityEngine.UI.Text sp_txt_GoldMapResultInfo1 { get; set; }
    public UnityEngine.UI.Text sp_txt_GoldMapResultInfo2 { get; set; }
    public UnityEngine.UI.Text sp_txt_GoldMapBonusText { get; set; }
    /// <summary>
    /// Root panels of the coin and team XP treasure slots. SetGoldResult hides both and SetOpenUI
    /// shows both.
    /// </summary>
    public GameObject sp_obj_CoinTreasure { get; set; }
    public GameObject sp_obj_TeamXPTreasure { get; set; }
    /// <summary>
    /// Six coin slots, which InitTreasure lists in 01 to 06 order, so the n-th coin treasure of a
    /// result uses the n-th slot.
    /// </summary>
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
    /// <summary>
    /// Six team XP slots. InitTreasure lists them in reverse, so index 0 of every TeamXP list is
    /// the 06 object.
    /// </summary>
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
    /// <summary>
    /// Templates that ScoreInCludeAnim clones under the template's own parent to build its icon
    /// pools.
    /// </summary>
    public GameObject sp_obj_TreasureCoinAnimIcon { get; set; }
    public GameObject sp_obj_TreasureTeamXPAnimIcon { get; set; }
    public GameObject sp_obj_ScoreAnimPos { get; set; }
    public Text sp_txt_scoreAcc { get; set; }
    /// <summary>
    /// Parent of the quest and treasure score rows. loop scrolls it by setting anchoredPosition as
    /// rows appear.
    /// </summary>
    public GameObject sp_obj_Holder { get; set; }

    /// <summary>
    /// Accumulated-score gauge. The text shows current over goal, sp_img_Gage.fillAmount holds the
    /// ratio, and sp_img_CharImg shows the key, clear or reward icon chosen by
    /// PreSetAccumulatedScore and SetAccumulatedScore.
    /// </summary>
    public UnityEngine.UI.Text sp_txt_RewardPersent { get; set; }
    public UnityEngine.UI.Image sp_img_Gage { get; set; }
    public UnityEngine.UI.Image sp_img_CharImg { get; set; }
    public UnityEngine.UI.Image sp_img_CharPiece { get; set; }
    public UnityEngine.UI.Text sp_txt_rewardCount { get; set; }
    /// <summary>
    /// Scroll view whose LoopVerticalScrollRect drives the dynamic list path.
    /// </summary>
    public UnityEngine.GameObject sp_obj_AddScoreScrollView { get; set; }

    /// <summary>
    /// Fills the per-slot lists from the sp_ slot properties and sets the icon start position for
    /// each ResultAccountType index. The coin lists follow 01 to 06 and the TeamXP lists follow 06
    /// to 01, with every list of one kind in the same order, so one index j names the same slot in
    /// its object, frame, icon, level and evolve-mark lists. It only appends, so a second call
    /// would add another six entries to each list; init calls it once.
    /// </summary>
    private void InitTreasure()
    {
        // ScoreAnimXPos and ScoreAnimYPos are read by (int)ResultAccountType in ScoreInCludeAnim:
        // 0 for Score, 1 for Coin, 2 for Exp. Index 3 keeps its default of 0.
        ScoreAnimXPos[0] = 160f;
        ScoreAnimYPos[0] = 0;

        ScoreAnimXPos[1] = 66f;
        ScoreAnimYPos[1] = -6f;

        ScoreAnimXPos[2] = -104f;
        ScoreAnimYPos[2] = -3.3f;

        CoinTreasureObj.Add(sp_obj_CoinTreasure01);
        CoinTreasureObj.Add(sp_obj_CoinTreasure02);
        CoinTreasureObj.Add(sp_obj_CoinTreasure03);
        CoinTreasureObj.Add(sp_obj_CoinTreasure04);
        CoinTreasureObj.Add(sp_obj_CoinTreasure05);
        CoinTreasureObj.Add(sp_obj_CoinTreasure06);
        // The 06 object is added first, so the first XP treasure animated hides slot 06.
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

    int rewardcount = 0;

    /// <summary>
    /// Position handed to the lobby for the displayed character parent on every InfoInit call.
    /// </summary>
    readonly Vector3 ResultPos = new Vector3(-0.09f, 3.7f, 4.5f);

    /// <summary>
    /// Runs once per stage setup, and the order matters. ScoreTimerAnim must hold both texts before
    /// loop indexes it, InitTreasure must fill the slot lists before SetTreuaserInfo uses them, and
    /// loopScrollrect is fetched before ClearUI so that its cells are cleared as well.
    /// </summary>
    public override void init()
    {
        // Count-up order: index 0 gets the base score and index 1 gets the total with the quest
        // and treasure parts. loop walks this list in order.
        ScoreTimerAnim.Add(sp_txt_ScoreDigit);
        ScoreTimerAnim.Add(sp_txt_Score1);

        InitTreasure();

        // The effect handle is kept in m_ScoreEffect and shown on a new best score. ClearUI hides
        // it again.
        m_ScoreEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(
            ElsarixFramework.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ScoreBestEffect"),
            new Vector3(-4.19f, -7.39f, 0), new Vector3(2, 2, 2));
        // Original max font size, which OnDisable restores to both sp_txt_Score1 and
        // sp_txt_Score2.
        BasicSize = sp_txt_Score2.resizeTextMaxSize;

        holderRectTransform = this.sp_obj_Holder.GetComponent<RectTransform>();

        loopScrollrect = this.sp_obj_AddScoreScrollView.GetComponent<LoopVerticalScrollRect>();
        ClearUI();

        LocalInit();

        // Animation on the gauge image that plays the clip named scoreMax when the fill reaches 1.
        scoreMaxAnim = sp_img_Gage.GetComponent<Animation>();
    }

    /// <summary>
    /// Bonus maps get the static gold result. Other episodes start the ranking request that leads
    /// to the animated result, with pastPopup false, so the reward calculation runs.
    /// </summary>
    public override void OnStageActivated()
    {
        if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            SetGoldResult();
        }
        else
        {
            OpenPopupStageResult();
        }
    }

    /// <summary>
    /// Makes the same choice as OnStageActivated, but the normal path passes true, so SetOpenUI
    /// skips calcExp and CalcRewardApplyAbilityByGameResult. The gold path runs both of them on
    /// either entry.
    /// </summary>
    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback)
    {
        if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            SetGoldResult();
        }
        else
        {
            OpenPopupStageResult(true);
        }
    }

    /// <summary>
    /// Set after the first successful ranking reply so that later replies do not rebuild the
    /// screen. OnDisable clears it.
    /// </summary>
    bool didSetOpenUI = false;

    /// <summary>
    /// The UI is built only inside the ranking-list callback, so nothing but the accumulated-score
    /// panel changes until the server answers. An error code or a failed reply leaves the screen
    /// unbuilt.
    /// </summary>
    private void OpenPopupStageResult(bool pastPopup = false)
    {
        sp_obj_AccumulatedScore.SetActive(true);
        // The gauge stays still until InfoInit, reached through SetOpenUI, runs
        // PreSetAccumulatedScore and decides whether to animate it.
        disPlayAccumulatedScore = false;

        // 업데이트 처리 최적화 : 랭킹리스트 불러와서 순위 반영하여 팝업 Open 하도록 변경
        // 랭킹리스트 정보가 바뀌지않음에도 불구하고 콜백을통한 불필요한 호출을 방지 
        ElsarixFramework.MonoSingleton<PlayerDataMgr>.instance.GetRankingList(
            ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID,
            RankingTableMgr.RankingRewardType.Daily,
            delegate (TangentFramework.HttpNetwork.Packet p, bool success) {

                // All three conditions must hold: no game error, a successful transport result,
                // and no earlier build for this opening.
                if (p.ERROR == CustomNetwork.GameErrorCode.ERROR_NONE && success && didSetOpenUI == false) {
                    // SetOpenUI must come first, because InfoInit inside it sets the Score field
                    // that the check below reads.
                    SetOpenUI(pastPopup);

                    // The quest and bonus-item score list appears only when the player scored
                    // something. With zero score, IngameQuestScore stays at zero.
                    if (Score > 0) {

                        // The dynamic path binds rows through loopScrollrect callbacks. The other
                        // path reuses pooled rows in scoreQuestList.
                        if (GameDefine.DynamicScrollOn) {
                            SetListItemScoreQuestForDynamicScroll();
                        }
                        else {
                            SetListItemScoreQuest();
                        }
                    }
                    // This is set only on the success path, so after a failed reply a later
                    // successful reply can still build the UI.
                    didSetOpenUI = true;
                }
            });
    }

    /// <summary>
    /// Bonus-map result with no count-up, no treasure slots and no gauge animation. InfoInit sees
    /// sp_obj_GoldResult active, so it sets IsLoop true and writes the full coin and XP totals
    /// straight into their texts.
    /// </summary>
    private void SetGoldResult()
    {
        sp_obj_AccumulatedScore.SetActive(false);
        sp_obj_GoldResult.SetActive(true);
        sp_obj_CoinTreasure.SetActive(false);
        sp_obj_TeamXPTreasure.SetActive(false);
        // Both calls run before InfoInit reads playerExp, Coin and bmoCoin from the same ongoing
        // game data.
        MonoSingleton<OngoingGameDataMgr>.instance.calcExp();
        MonoSingleton<OngoingGameDataMgr>.instance.CalcRewardApplyAbilityByGameResult();
        InfoInit();
        // An IsBMOEpisode result uses its own coin sprite and never shows the clear marker.
        if (ElsarixFramework.MonoSingleton<PlayerData>.instance.IsBMOEpisode)
        {
            sp_img_CoinIcon.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_bmocoin");
            sp_obj_GoldClear.SetActive(false);
        }
        else
        {
            sp_img_CoinIcon.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_coin_102x102");
            sp_obj_GoldClear.SetActive(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);
        }
        sp_img_CoinIcon.SetNativeSize();

        // Zeroing Score after InfoInit keeps two loop blocks idle: the count-up needs a nonzero
        // Score and the gauge needs a positive one.
        Score = 0;
        // With the two texts added in init, sp_txt_ScoreDigit shows " - ", and the last entry,
        // sp_txt_Score1, is blanked together with sp_txt_Score2.
        for (int i = 0; i < this.ScoreTimerAnim.Count; i++)
        {
            if (i == ScoreTimerAnim.Count - 1)
            {
                ScoreTimerAnim[i].text = sp_txt_Score2.text = string.Empty;
            }
            else
            {
                ScoreTimerAnim[i].text = " - ";
            }
        }
        ElsarixFramework.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        InGameLightManager.LightReset();
    }

    /// <summary>
    /// Value shown by the running count-up. It is reset to 0 when a text finishes.
    /// </summary>
    long timerscore = 0;
    /// <summary>
    /// Index into ScoreTimerAnim of the text currently counting.
    /// </summary>
    int ScoreTextindex = 0;
    /// <summary>
    /// Guards the count-up sound so that it starts once per text.
    /// </summary>
    bool soundplay = false;

    /// <summary>
    /// Prepares the normal result. SetTreuaserInfo must fill the treasure slots and m_AnimScoreAll
    /// before InfoInit runs, because SetInitScore inside InfoInit subtracts those values from the
    /// score, coin and XP.
    /// </summary>
    private void SetOpenUI(bool pastPopUp = false)
    {
        Debug.Log("Episode isClear : " + ElsarixFramework.MonoSingleton<OngoingGameDataMgr>.instance.GetClearEpisode());
        sp_img_CoinIcon.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_coin_102x102");
        sp_obj_CoinTreasure.SetActive(true);
        sp_obj_TeamXPTreasure.SetActive(true);
        sp_obj_GoldResult.SetActive(false);
        NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
        // Uses high elasticity while rows are being revealed. loop sets it back to
        // scollrectElacticityBase when the reveal ends.
        loopScrollrect.elasticity = scrollrectElasticityShow;

        if (!pastPopUp)
        {
            MonoSingleton<OngoingGameDataMgr>.instance.calcExp();
            MonoSingleton<OngoingGameDataMgr>.instance.CalcRewardApplyAbilityByGameResult();
        }

        SetTreuaserInfo();

        // ClosePopup false lets the best-score effect show again. ClearUI sets it back to true.
        ClosePopup = false;
        // The count-up restarts at the base-score text.
        ScoreTextindex = 0;
        // InfoInit finds sp_obj_GoldResult inactive because it was hidden above, so IsLoop becomes
        // false and loop starts counting on its next frame.
        InfoInit();
        ElsarixFramework.BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        InGameLightManager.LightReset();
    }

    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_OK":
                // If the gauge was still moving, it is settled now. Any episode clear that
                // SetAccumulatedScore records is then in place before SendGameResultToServer is
                // called below.
                if (disPlayAccumulatedScore)
                {
                    disPlayAccumulatedScore = false;
                    SetAccumulatedScore();
                }
                // Hides again the bonus-map characters that InfoInit showed, using the same item
                // ID and character checks.
                if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
                {
                    for (int i = 0; i < ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs.Length; i++)
                    {
                        if (ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[i] > 0)
                        {
                            ElsarixFramework.MonoSingleton<Active_CharacterController>.instance.SetActive_DisplayedBonusGameResult_Handler(false, ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[i]);
                        }
                    }
                    if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBMOMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
                    {
                        ElsarixFramework.MonoSingleton<Active_CharacterController>.instance.SetActive_DisplayedBonusGameResult_Handler(false, ElsarixFramework.MonoSingleton<PlayerData>.instance.GetCharacterID(ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterUID));
                    }
                }
                // ClearUI stops the treasure coroutine and sets ClosePopup before the result is
                // sent.
                ClearUI();
                MonoSingleton<OngoingGameDataMgr>.instance.SendGameResultToServer(false);

                // The interstitial is tried only for players without ad-free who meet the
                // episode-clear condition for it.
                if (!ElsarixFramework.MonoSingleton<PlayerData>.instance.m_IsAdFree &&
                    ElsarixFramework.MonoSingleton<PlayerData>.instance.IsClearEpisodeForInterstitialAdView())
                {
                    InterstitialAd.ShowIfPossible();
                }
                break;
        }
    }

    /// <summary>
    /// False while the score count-up runs. It starts true, so loop does nothing here until
    /// InfoInit clears it.
    /// </summary>
    bool IsLoop = true;

    /// <summary>
    /// Per-frame driver of four phases that share fields: the score count-up, the coin and XP
    /// treasure animations, the row reveal and the gauge. Each phase has its own flag, so the row
    /// reveal and gauge can run while the count-up is still going.
    /// </summary>
    public override void loop()
    {
        base.loop();
        if (IsLoop == false)
        {
            // With a Score of 0 nothing counts and IsLoop stays false, so NowAnimType is never
            // moved to Coin and the treasure animations do not start.
            if (Score != 0)
            {
                long ScoreSum = 0;
                // Index 0 counts the base score and index 1 counts the full sum. Example: Score
                // 4,500, IngameQuestScore 1,000 and treasureScore 500 count to 4,500 and then to
                // 6,000.
                if (ScoreTextindex == 0)
                {
                    ScoreSum = Score;
                }
                else
                {
                    ScoreSum = Score + IngameQuestScore + treasureScore;
                }

                if (soundplay == false)
                {
                    soundplay = true;
                    SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "ResultScoreIncrease");
                }

                // Counting stops after scoreTimal seconds of unscaled time or once the target is
                // reached, whichever comes first. Unscaled time keeps it running while timeScale
                // is 0.
                if (scoreNowTimal <= scoreTimal && ScoreSum > timerscore)
                {
                    scoreNowTimal += Time.unscaledDeltaTime;

                    if (ScoreNowTime < ScoreSpeed)
                    {
                        ScoreNowTime += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        // Every ScoreSpeed seconds the value steps by ScoreSpeed times the target,
                        // but only while the step stays below the target. Example: a target of
                        // 12,345 steps by 123. A target below 100 gives a step of 0, so only the
                        // time cap ends that count and then snaps it to the target.
                        ScoreNowTime = 0;
                        if (ScoreSum > timerscore + (long)(ScoreSum * ScoreSpeed))
                        {
                            timerscore += (long)(ScoreSum * ScoreSpeed);
                        }
                    }
                    ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", timerscore);
                    if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    {
                        sp_txt_Score2.text = string.Format("{0:#,##0}", timerscore);
                    }
                }
                else
                {
                    // The text is finished: it shows the exact target, the timers reset, and the
                    // next text takes over.
                    scoreNowTimal = 0.0f;
                    timerscore = 0;
                    ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", ScoreSum);
                    if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    {
                        sp_txt_Score2.text = string.Format("{0:#,##0}", ScoreSum);
                    }
                    ScoreTextindex++;

                    // Lets the sound start again for the second text.
                    if (ScoreTextindex == 1 && ScoreSum > 0)
                    {
                        soundplay = false;
                    }

                    // After the last text, control passes to the coin treasure animation.
                    // NowAnimType Coin with AnimComplate true is what the next block waits for.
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
        }

        // Starts one ScoreInCludeAnim per phase. The coroutine clears AnimComplate before its
        // first yield, so this block does not start a second copy on the next frame. At its end
        // the coroutine advances NowAnimType and sets AnimComplate again, which is how Exp follows
        // Coin.
        if (AnimComplate && NowAnimType != OngoingGameDataMgr.ResultAccountType.None)
        {
            // This local hides the Score field inside the block, so the field is not changed here.
            long Score = 0;
            if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Coin)
            {
                // The coin value starts without the coin treasures, and the coroutine adds each
                // one back.
                Score = SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin);
                ScoreInCludeCoroutine = ScoreInCludeAnim(Score, NowAnimType, this.sp_txt_Coincount, m_AnimationCoinObj, sp_obj_TreasureCoinAnimIcon, CoinTreasureObj);
                StartCoroutine(ScoreInCludeCoroutine);
            }
            else if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Exp)
            {
                Score = SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp);
                ScoreInCludeCoroutine = ScoreInCludeAnim(Score, NowAnimType, this.sp_txt_XPcount, m_AnimationTeamXPObj, sp_obj_TreasureTeamXPAnimIcon, TeamXPTreasureObj);
                StartCoroutine(ScoreInCludeCoroutine);
            }
        }

        // Reveals one list row every 0.3 s of scaled time.
        if (displayLoop)
        {
            displayElapseTime += Time.deltaTime;
            if (displayElapseTime >= 0.3f)
            {
                if (displayScoreQuestCount < displayScoreQuestMaxCount)
                {
                    // From a count of 2 on, the holder's y is 76 per row past the first: 76 at
                    // count 2 and 152 at count 3.
                    if (displayScoreQuestCount > 1)
                    {
                        holderRectTransform.anchoredPosition = new Vector2(holderRectTransform.rect.x, 76 * (displayScoreQuestCount - 1));
                    }
                    // In the non-dynamic path newlistScoreQuest is empty, so the rows of
                    // scoreQuestList are revealed instead.
                    if (displayScoreQuestCount < newlistScoreQuest.Count)
                    {
                        newlistScoreQuest[displayScoreQuestCount].gameObject.SetActive(true);
                    }
                    else if (displayScoreQuestCount < scoreQuestList.GetList().Count)
                    {
                        scoreQuestList.GetList()[displayScoreQuestCount].gameObject.SetActive(true);
                    }
                    displayScoreQuestCount++;
                    displayElapseTime = 0f;
                }
                else
                {
                    // All rows are shown, so the low elasticity is restored and the scroll's total
                    // count is set to the row total.
                    loopScrollrect.elasticity = scollrectElacticityBase;
                    loopScrollrect.ChangeTotalCount(displayScoreQuestMaxCount);
                    displayLoop = false;
                }
            }
        }

        // Gauge phase: dispAccScore rises by half the game's total gain per second, so the full
        // gain takes about two seconds. Example: a gain of 10,000 moves 5,000 per second.
        if (Score > 0 && disPlayAccumulatedScore)
        {
            dispAccScore += (long)(Time.deltaTime * dispAccVelocity);
            var dispCurrentScore = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(
                ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID) +
                Score + IngameQuestScore + treasureScore;

            // The target is the stored accumulated score plus this game's total. Reaching either
            // the target or the goal hands over to SetAccumulatedScore for the final state.
            if (dispAccScore < dispCurrentScore)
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
    /// Enlarges the score text and shrinks it back. Each for loop has an empty body and runs within
    /// one frame, raising sp_txt_Score1's max size and copying it into sp_txt_Score2 until
    /// sp_txt_Score2 reaches double its start value, then lowering it to half of that. When both
    /// start at 40, they jump to 80 and after 0.1 s drop back to 40. The best-score effect is then
    /// shown only if this stage is still the current popup.
    /// </summary>
    IEnumerator ScoreEffect()
    {
        //Default Score Text
        for (int i = sp_txt_Score2.resizeTextMaxSize * 2; sp_txt_Score2.resizeTextMaxSize < i; sp_txt_Score2.resizeTextMaxSize = ++sp_txt_Score1.resizeTextMaxSize) ;
        yield return new WaitForSeconds(0.1f);
        for (int i = sp_txt_Score2.resizeTextMaxSize / 2; sp_txt_Score2.resizeTextMaxSize > i; sp_txt_Score2.resizeTextMaxSize = --sp_txt_Score1.resizeTextMaxSize) ;

        if (ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CurPopupName == gameObject.name)
        {
            m_ScoreEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Loads the result values and sets the displays for either path. The split between base score
    /// and treasure score comes from m_AnimScoreAll, so on the normal path SetTreuaserInfo must run
    /// first. treasureScore is reset here because SetInitScore adds to it.
    /// </summary>
    public void InfoInit()
    {
        treasureScore = 0;
        // The character display is changed only when the lobby instance exists.
        if (StageLobby.instance != null)
        {
            StageLobby.instance.setPosition_displayedCharacterParent_Handler(ResultPos);
            if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
            {
                for (int i = 0; i < ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs.Length; i++)
                {
                    if (ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[i] > 0)
                    {
                        ElsarixFramework.MonoSingleton<Active_CharacterController>.instance.SetActive_DisplayedBonusGameResult_Handler(true, ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterItemIDs[i]);
                    }
                }
                if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.CheckBMOMap(ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID))
                {
                    ElsarixFramework.MonoSingleton<Active_CharacterController>.instance.SetActive_DisplayedBonusGameResult_Handler(true, ElsarixFramework.MonoSingleton<PlayerData>.instance.GetCharacterID(ElsarixFramework.MonoSingleton<PlayerData>.instance.m_CurCharacterUID));
                }
            }
        }

        // Example: GetScore 5,000 with score treasures of 300 and 200 leaves Score at 4,500 and
        // treasureScore at 500.
        Score = MonoSingleton<OngoingGameDataMgr>.instance.GetScore();
        Score = SetInitScore(OngoingGameDataMgr.ResultAccountType.Score, Score);
        // Quest score counts only when the base score is positive, which matches the list that
        // OpenPopupStageResult shows.
        IngameQuestScore = Score > 0 ? MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore() : 0;
        Levelbouse = MonoSingleton<OngoingGameDataMgr>.instance.GetLevelBonus();

        // sp_obj_GoldResult is active only on the gold path, so IsLoop is true there, with no
        // count-up, and false on the normal path.
        IsLoop = sp_obj_GoldResult.activeSelf ? true : false;
        if (IsLoop == false)
        {
            long playerExp = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp;
            // The coin and XP texts start without their treasure share, and ScoreInCludeAnim adds
            // each share back.
            sp_txt_XPcount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp));
            if (ElsarixFramework.MonoSingleton<PlayerData>.instance.IsBMOEpisode)
            {
                sp_txt_Coincount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.BMOCoin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().bmoCoin));
            }
            else
            {
                sp_txt_Coincount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin));
            }
            Debug.Log(string.Format("StageResult InfoInit : sp_txt_XPcount.text - {0} , IsLoop - {1}, playerExp - {2}", sp_txt_XPcount.text, IsLoop, playerExp));
        }
        else
        {
            sp_txt_XPcount.text = string.Format("{0:#,##0}", MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp);
            if (ElsarixFramework.MonoSingleton<PlayerData>.instance.IsBMOEpisode)
            {
                sp_txt_Coincount.text = string.Format("{0:#,##0}", MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().bmoCoin);
            }
            else
            {
                sp_txt_Coincount.text = string.Format("{0:#,##0}", MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin);
            }
            Debug.Log(string.Format("StageResult InfoInit : sp_txt_XPcount.text - {0} , IsLoop - {1}", sp_txt_XPcount.text, IsLoop));
        }

        PlayerData.UserFriend myrank = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetFriendMyRank();

        // With no rank, the previous rank is set to one below the whole friend list. Example: 9
        // friends gives 10.
        if (myrank == null || myrank.Rank == 0) {
            ElsarixFramework.MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank =
                ElsarixFramework.MonoSingleton<PlayerData>.instance.GetFriendRankList().Count + 1;
        }
        else {
            ElsarixFramework.MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank = myrank.Rank;
        }

        long BestScore = 0;
        if (myrank == null)
        {
            BestScore = 0;
        }
        else
        {
            BestScore = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetFriendMyRank().BestScroe;
        }

        // The new-record banner is used for one build type only, and only when the base score
        // beats the stored best.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Obnenix && Score > BestScore)
        {
            // Keeps the ranked friends above the player whose best is below the new score, which
            // are the friends this game passes.
            List<PlayerData.UserFriend> list = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetFriendRankList().FindAll(item =>
             {
                 return item.Rank != 0 && item.BestScroe < Score && item.Rank < ElsarixFramework.MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank;
             });

            int index = list.FindIndex(item => item == myrank);
            if (index >= 0)
            {
                list.RemoveAt(index);
            }
            if (list != null)
            {
                // Grade becomes the best, that is lowest, rank among the passed friends. Example:
                // previous rank 5, friends at ranks 2 and 3 with bests of 3,000 and 4,000, and a
                // new score of 3,500: only rank 2 is passed, so Grade is 2.
                long Grade = ElsarixFramework.MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank;
                for (int i = 0; i < list.Count; i++)
                {
                    if (Grade > list[i].Rank)
                    {
                        Grade = list[i].Rank;
                    }
                }
                // If no friend was passed, no banner is shown even with a new best.
                if (list.Count == 0)
                {
                    sp_obj_NewRecordBG.SetActive(false);
                }
                else
                {
                    sp_obj_NewRecordBG.SetActive(true);
                    sp_txt_Grade.text = LocalizationMgr.GetMessage(11105, Grade);
                }
            }
            else
            {
                sp_obj_NewRecordBG.SetActive(false);
            }
        }
        else
        {
            sp_obj_NewRecordBG.SetActive(false);
        }
        Debug.Log(string.Format("StageResult InfoInit : CurStageName - {0}", ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CurStageName));
        // Outside the lobby, the lobby music is started and the in-game root is turned off. Inside
        // the lobby both are left as they are.
        if (!ElsarixFramework.MonoSingleton<ElsarixFramework.StageMgr>.instance.CurStageName.Equals("StageLobby"))
        {
            if (ATEffectAnimator.Instance == null)
            {
                Debug.LogError("ATEffectAnimator instance is null");
            }
            else
            {
                ATEffectAnimator.CancelChangeBGM();
            }
            if (ElsarixFramework.MonoSingleton<SoundMgr>.instance == null)
            {
                Debug.LogError("SoundMgr instance is null");
            }
            else
            {
                ElsarixFramework.SoundMgr.PlayBGM("Lobby");
            }
            InGameRootController.SetActiveRoot(false);
        }

        // Runs last so that it sees the Score, IngameQuestScore and treasureScore set above.
        PreSetAccumulatedScore();
    }

    /// <summary>
    /// Returns Score minus every treasure value recorded for Type, each cast to int so that
    /// fractions are dropped. For the Score type it also adds those values to treasureScore. A Type
    /// with no entry returns the input unchanged. Example: Coin 1,000 with coin treasures of 150.7
    /// and 50 returns 800.
    /// </summary>
    long SetInitScore(OngoingGameDataMgr.ResultAccountType Type, long Score)
    {
        if (m_AnimScoreAll.ContainsKey(Type))
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; i++)
            {
                Score -= (int)m_AnimScoreAll[Type][i];
                if (Type == OngoingGameDataMgr.ResultAccountType.Score)
                {
                    treasureScore += (int)m_AnimScoreAll[Type][i];
                }
            }
        }
        return Score;
    }

    /// <summary>
    /// Resets the screen for closing or reopening. The first block runs only when
    /// sp_obj_NewRecordBG is set. ClosePopup true keeps ScoreInCludeAnim and SetAccumulatedScore
    /// from showing the best-score effect afterwards, and NowAnimType None keeps loop from starting
    /// another treasure animation.
    /// </summary>
    void ClearUI()
    {
        if (sp_obj_NewRecordBG != null)
        {
            ClosePopup = true;
            sp_img_Gage.fillAmount = 0f;
            sp_txt_RewardPersent.text = string.Empty;
            sp_obj_NewRecordBG.SetActive(false);
            if (m_ScoreEffect != null)
            {
                m_ScoreEffect.SetActive(false);
            }
            // Stopping the stored coroutine ends the treasure animation where it stands, and its
            // final NowAnimType and AnimComplate steps do not run.
            if (ScoreInCludeCoroutine != null)
            {
                StopCoroutine(ScoreInCludeCoroutine);
            }
            ScoreInCludeCoroutine = null;

            for (int i = 0; i < m_AnimationCoinObj.Count; i++)
            {
                m_AnimationCoinObj[i].SetActive(false);
            }
            for (int i = 0; i < m_AnimationTeamXPObj.Count; i++)
            {
                m_AnimationTeamXPObj[i].SetActive(false);
            }

            NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
            SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "ResultScoreIncrease");
        }

        // Rows from both list paths are hidden or cleared even when the block above is skipped.
        for (int i = 0; i < scoreQuestList.GetList().Count; i++)
        {
            scoreQuestList.GetList()[i].gameObject.SetActive(false);
        }
        if (loopScrollrect != null) {
            loopScrollrect.ClearCells();
        }
    }

    /// <summary>
    /// Fills the fixed labels from localized messages by ID.
    /// </summary>
    void LocalInit()
    {
        sp_txt_CoinTitle.text = LocalizationMgr.GetMessage(11103);
        sp_txt_XPTitle.text = LocalizationMgr.GetMessage(11104);
        sp_txt_GradeTitle.text = LocalizationMgr.GetMessage(11106);
        sp_txt_Score.text = LocalizationMgr.GetMessage(11107);
        sp_txt_ScoreTitle.text = LocalizationMgr.GetMessage(11107);
        sp_txt_OKBtnTitle.text = LocalizationMgr.GetMessage(10000);

        sp_txt_scoreAcc.text = LocalizationMgr.GetMessage(70039);

        // The gold-map texts are set only when GameDefine.Version_Client is 4 or more.
        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_GoldMapResultInfo1.text = LocalizationMgr.GetMessage(11120);
            sp_txt_GoldMapResultInfo2.text = LocalizationMgr.GetMessage(11121);
            sp_txt_GoldMapBonusText.text = ElsarixFramework.MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("GoldMapResultBonusText");
        }
    }

    /// <summary>
    /// Leaving the screen resets what the next opening relies on. didSetOpenUI is cleared so the
    /// next ranking reply builds the UI, displayLoop and displayScoreQuestCount are cleared so the
    /// row reveal starts from the first row, and the score texts and their max font size are
    /// restored.
    /// </summary>
    void OnDisable()
    {
        ClearUI();
        if (sp_txt_Score2 != null)
        {
            sp_txt_ScoreDigit.text = sp_txt_Score1.text = sp_txt_Score2.text = "0";
            sp_txt_Score1.resizeTextMaxSize = sp_txt_Score2.resizeTextMaxSize = BasicSize;
        }

        didSetOpenUI = false;
        displayLoop = false;
        displayScoreQuestCount = 0;
    }
    /// <summary>
    /// Time cap in seconds for counting one text.
    /// </summary>
    float scoreTimal = 1.0f;
    /// <summary>
    /// Used both as the step interval in seconds and as the fraction of the target added per step.
    /// </summary>
    float ScoreSpeed = 0.01f;
    /// <summary>
    /// Base score without the score treasures. InfoInit sets it and SetGoldResult zeroes it.
    /// </summary>
    long Score;
    /// <summary>
    /// Level bonus taken off the text in ScoreInCludeAnim's Score branch.
    /// </summary>
    long Levelbouse;
    long IngameQuestScore;
    GameObject m_ScoreEffect;
    /// <summary>
    /// When true, the best-score effect is not shown.
    /// </summary>
    bool ClosePopup;
    RectTransform holderRectTransform;
    /// <summary>
    /// Next row to reveal. OnDisable resets it to 0.
    /// </summary>
    int displayScoreQuestCount;
    bool displayLoop;
    int BasicSize;
    /// <summary>
    /// Elasticity while rows appear, and the value restored once all rows are shown.
    /// </summary>
    float scrollrectElasticityShow = 10f;
    float scollrectElacticityBase = 0.1f;
    float scoreNowTimal = 0.0f;
    float ScoreNowTime = 0.0f;
    /// <summary>
    /// Sum of the score treasure values, built by SetInitScore.
    /// </summary>
    long treasureScore = 0;

    /// <summary>
    /// Together with NowAnimType, this is the hand-off between treasure animation phases.
    /// </summary>
    bool AnimComplate = false;
    List<Text> ScoreTimerAnim = new List<Text>();
    /// <summary>
    /// Treasure values per ResultAccountType in result order. SetTreuaserInfo clears and refills
    /// them, and entry i is animated against slot i.
    /// </summary>
    Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>> m_AnimScoreAll = new Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>>();

    bool ScoreTreasureBGOn = true;
    OngoingGameDataMgr.ResultAccountType NowAnimType = OngoingGameDataMgr.ResultAccountType.None;

    /// <summary>
    /// Pooled rows for the non-dynamic list path. They are reused by index and the pool only grows.
    /// </summary>
    ListItemManager<ListItemScoreQuest> scoreQuestList = new ListItemManager<ListItemScoreQuest>();

    /// <summary>
    /// Icon pools created on first use by ScoreInCludeAnim and hidden by ClearUI.
    /// </summary>
    List<GameObject> m_AnimationCoinObj = new List<GameObject>();
    List<GameObject> m_AnimationTeamXPObj = new List<GameObject>();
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
    /// Kept so that ClearUI can stop the running treasure animation.
    /// </summary>
    IEnumerator ScoreInCludeCoroutine;

    /// <summary>
    /// Icon start positions per ResultAccountType index, set by InitTreasure.
    /// </summary>
    float[] ScoreAnimXPos = new float[4];
    float[] ScoreAnimYPos = new float[4];
    const float listitemScoreQuestHeight = 70;
    const float holderSpacing = 6;
    /// <summary>
    /// Score = 0, Coin = 1 = BMOCoin, Exp = 2
    /// </summary>
    IEnumerator ScoreInCludeAnim(long _score, OngoingGameDataMgr.ResultAccountType Type, Text txt, List<GameObject> IconList, GameObject Icon, List<GameObject> TreasureListObject)
    {
        // AnimComplate is cleared before the first yield. For each recorded treasure, the icon
        // pool grows to 6 clones for Score or 12 otherwise, the icons appear one every 0.1 s, and
        // after 0.2 s the value is added to the text and the treasure's slot is hidden. Example:
        // two coin treasures with 12 icons take 1.4 s each, 2.8 s in all.
        AnimComplate = false;
        // With no recorded treasures or a start value of 0, nothing animates and the method goes
        // straight to advancing NowAnimType.
        if (m_AnimScoreAll.ContainsKey(Type) && _score != 0)
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; i++)
            {
                float StartPos = ScoreAnimXPos[(int)Type];
                int IconCount = (int)Type == 0 ? 6 : 12;

                // Clones start hidden at the type's start position and stay in the list, so later
                // runs reuse them.
                while (IconList.Count < IconCount)
                {
                    IconList.Add(Instantiate(Icon, new Vector3(StartPos, ScoreAnimYPos[(int)Type], 0), Quaternion.identity) as GameObject);
                    Radical.SetParent(IconList[IconList.Count - 1], Icon.transform.parent.gameObject);

                    IconList[IconList.Count - 1].SetActive(false);
                }

                for (int j = 0; j < IconList.Count; j++)
                {
                    Vector3 pos = sp_obj_ScoreAnimPos.gameObject.transform.position.normalized;

                    Vector3 MyPos = new Vector3(StartPos, 0, 0);
                    // Every icon gets the same local x, StartPos. The 0.1 s wait spaces out when
                    // each one appears.
                    IconList[j].transform.localPosition = MyPos;
                    IconList[j].SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }

                yield return new WaitForSeconds(0.2f);
                _score += (int)m_AnimScoreAll[Type][i];
                // The Score type writes its text without Levelbouse and puts the full value into
                // both score texts.
                if ((int)Type == 0)
                {
                    txt.text = string.Format("{0:#,##0}", _score - Levelbouse);
                    sp_txt_Score1.text = sp_txt_Score2.text = string.Format("{0:#,##0}", _score);
                }
                else
                    txt.text = string.Format("{0:#,##0}", _score);

                for (int j = 0; j < IconList.Count; j++)
                {
                    IconList[j].SetActive(false);
                }
                // Treasure i hides slot i. The team XP lists are reversed, so the first XP
                // treasure hides slot 06.
                if (i < TreasureListObject.Count)
                    TreasureListObject[i].SetActive(false);
            }
        }

        // The best-score check runs only for the Score type, against the player's total rank
        // score.
        if ((int)Type == 0 && _score > MonoSingleton<PlayerData>.instance.m_MyTotalRankScore)
        {
            ElsarixFramework.SoundMgr.PlaySound2D(ElsarixFramework.ESOUND_TYPE.UI, "BestScore");
            if (ClosePopup == false)
                m_ScoreEffect.SetActive(true);
        }
        // Moves to the next enum value, which loop uses to start Exp after Coin.
        NowAnimType++;
        AnimComplate = true;
    }

    /// <summary>
    /// For each ResultAccountType from Score to Exp, records the result's treasure values in
    /// m_AnimScoreAll and sets up the matching slots. The Score type has no slots: at that point
    /// the lists are still the empty ones created at the top, so only its values are recorded.
    /// Entries past the slot count still add a value, so they count in the totals without a slot of
    /// their own.
    /// </summary>
    private void SetTreuaserInfo()
    {
        List<GameObject> AnimationObj = new List<GameObject>();
        List<Image> TreasureFrame = new List<Image>();
        List<Image> TreasureIcon = new List<Image>();
        List<Text> TreasureLevel = new List<Text>();
        List<GameObject> EvolveMark = new List<GameObject>();
        for (OngoingGameDataMgr.ResultAccountType i = OngoingGameDataMgr.ResultAccountType.Score; i <= OngoingGameDataMgr.ResultAccountType.Exp; i++)
        {
            List<OngoingGameDataMgr.ResultAccount> TreasrueInfo = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(i);
            // Old values are cleared even when the new result has none for this type, so values
            // from a previous game are not replayed.
            if (m_AnimScoreAll.ContainsKey(i))
            {
                m_AnimScoreAll[i].Clear();
            }
            if (TreasrueInfo != null)
            {
                switch (i)
                {
                    case OngoingGameDataMgr.ResultAccountType.Score:
                        break;
                    case OngoingGameDataMgr.ResultAccountType.Coin:
                        AnimationObj = CoinTreasureObj;
                        TreasureFrame = CoinTreasureFrame;
                        TreasureIcon = CoinTreasureIcon;
                        EvolveMark = CoinTreasureEvolveMark;
                        break;
                    case OngoingGameDataMgr.ResultAccountType.Exp:
                        AnimationObj = TeamXPTreasureObj;
                        TreasureFrame = TeamXPTreasureFrame;
                        TreasureIcon = TeamXPTreasureIcon;
                        EvolveMark = TeamXPTreasureEvolveMark;
                        break;
                }
                if (!m_AnimScoreAll.ContainsKey(i))
                {
                    m_AnimScoreAll[i] = new List<float>();
                }
                // All slots are hidden first, and only slots that have an entry are shown again.
                for (int j = 0; j < AnimationObj.Count; j++)
                {
                    AnimationObj[j].SetActive(false);
                }
                for (int j = 0; j < TreasrueInfo.Count; j++)
                {
                    ItemInfo ItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasrueInfo[j].ItemId);
                    if (AnimationObj.Count > j)
                    {
                        AnimationObj[j].SetActive(true);
                        // Treasure items take their frame from the item grade and their icon and
                        // evolve mark from the player's owned copy with the same UID. Other items
                        // get a grade-0 frame and no mark.
                        if (ItemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
                        {
                            PlayerData.UserTreasureItem curInfo = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item => { return item.UID == TreasrueInfo[j].UID; });
                            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(ItemInfo.Grade, TreasureFrame[j], null, ItemInfo.ItemId);
                            TreasureIcon[j].sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(curInfo.IsEvolve == 1 ? ItemInfo.EvloveIcon : ItemInfo.Icon);
                            EvolveMark[j].SetActive(curInfo.IsEvolve == 1 ? true : false);
                        }
                        else
                        {
                            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, TreasureFrame[j], null, -1);
                            TreasureIcon[j].sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ItemInfo.Icon);
                            EvolveMark[j].SetActive(false);
                        }
                    }
                    m_AnimScoreAll[i].Add(TreasrueInfo[j].Value);
                }
            }
        }
    }

    /// <summary>
    /// Builds the non-dynamic list: first one row per successful in-game score quest, then one row
    /// per score treasure, growing the scoreQuestList pool as needed. Example: 2 quests and 3
    /// treasures fill rows 0 and 1 with quests and rows 2 to 4 with treasures, and set
    /// displayScoreQuestMaxCount to 5.
    /// </summary>
    private void SetListItemScoreQuest()
    {
        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int SuccessCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int TreasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        for (int i = 0; i < SuccessCount; i++)
        {
            if (scoreQuestList.GetList().Count <= i)
            {
                scoreQuestList.Add(sp_obj_Holder, "ListItemScoreQuest");
            }
            ListItemScoreQuest questItem = scoreQuestList.GetList()[i];
            questItem.Set(
                MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().ElementAt(i).Value,
                null, 0);
        }

        for (int i = SuccessCount; i < SuccessCount + TreasureCount; i++)
        {
            if (scoreQuestList.GetList().Count <= i)
            {
                scoreQuestList.Add(sp_obj_Holder, "ListItemScoreQuest");
            }
            int treasureIndex = i - SuccessCount;
            PlayerData.UserTreasureItem curTreasure = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(
                delegate (PlayerData.UserTreasureItem item) { return item.UID == ScoreTreasureList[treasureIndex].UID; });

            scoreQuestList.GetList()[i].Set(
                null, curTreasure, ScoreTreasureList[treasureIndex].Value);
        }

        displayScoreQuestMaxCount = SuccessCount + TreasureCount;

        // All pooled rows start hidden, including any left over from a longer earlier list. loop
        // then reveals rows 0 up to the maximum count minus one, one at a time.
        for (int i = 0; i < scoreQuestList.GetList().Count; i++)
        {
            scoreQuestList.GetList()[i].gameObject.SetActive(false);
        }

        // IngameQuestScore is read again here. OpenPopupStageResult reaches this method only when
        // Score is positive.
        IngameQuestScore = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore();
        displayLoop = true;
    }

    #region DynamicScroll
    /// <summary>
    /// Dynamic variant: the scroll rect creates and binds the rows itself, and setItemData collects
    /// each bound row in newlistScoreQuest for loop to reveal.
    /// </summary>
    private void SetListItemScoreQuestForDynamicScroll()
    {
        // Cleared first so that rows from an earlier opening are not revealed again.
        newlistScoreQuest.Clear();

        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int SuccessCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int TreasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        loopScrollrect.ChangeTotalCount(SuccessCount + TreasureCount);

        // The holder's child count is the test: no children means the rows were never created, so
        // the scroll gets its row factory and binder.
        if (sp_obj_Holder.transform.childCount <= 0)
        {
            // 처음 호출되었을 경우
            loopScrollrect.Init(SuccessCount + TreasureCount, InstantiateItemForDynamicScroll, setItemData);
        }
        else
        {
            // 데이터만 바꾸어준다.
            loopScrollrect.RefreshScroll();
        }

        displayScoreQuestMaxCount = SuccessCount + TreasureCount;
        IngameQuestScore = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameQuestScore();
        displayLoop = true;

    }

    /// <summary>
    /// Row factory for loopScrollrect. It creates a ListItemScoreQuest row from its prefab,
    /// prepares it with PreSetProperty, parents it under sp_obj_Holder and sets its scale to 1.
    /// </summary>
    private RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform newNode = null;

        GameObject objPrefeb = ElsarixFramework.BuildUI.Instance.LoadPrefabFromListOrAB("ListItemScoreQuest", "ListItemScoreQuest", false);

        Vector3 targetPosition = new Vector3(0, 0, 0);
        GameObject listItem = Instantiate(objPrefeb, targetPosition, Quaternion.identity) as GameObject;
        ListItemScoreQuest questItem = listItem.GetComponent<ListItemScoreQuest>();
        questItem.PreSetProperty();

        Radical.SetParent(listItem.transform, sp_obj_Holder);

        listItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        newNode = listItem.transform as RectTransform;
        return newNode;
    }
    private List<ListItemScoreQuest> newlistScoreQuest = new List<ListItemScoreQuest>();

    /// <summary>
    /// Row binder. Indexes below the quest count get quest data, and the next TreasureCount indexes
    /// get the owned treasure with the matching UID and its value. Any index past both keeps its
    /// old data. Each bound row is hidden and appended to newlistScoreQuest, which loop reveals in
    /// the order rows were appended.
    /// </summary>
    private void setItemData(GameObject _obj, int _index)
    {
        List<OngoingGameDataMgr.ResultAccount> ScoreTreasureList = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(OngoingGameDataMgr.ResultAccountType.Score);

        int SuccessCount = MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().Count;
        int TreasureCount = ScoreTreasureList != null ? ScoreTreasureList.Count : 0;

        ListItemScoreQuest questItem = _obj.transform.GetComponent<ListItemScoreQuest>();

        if (_index < SuccessCount)
        {
            questItem.Set(
                MonoSingleton<OngoingGameDataMgr>.instance.GetIngameScoreQuestSuccess().ElementAt(_index).Value,
                null, 0);
        }
        else if (_index >= SuccessCount && _index < SuccessCount + TreasureCount)
        {
            PlayerData.UserTreasureItem curTreasure = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(
                delegate (PlayerData.UserTreasureItem item) { return item.UID == ScoreTreasureList[_index - SuccessCount].UID; });

            questItem.Set(
                null, curTreasure, ScoreTreasureList[_index - SuccessCount].Value);
        }
        questItem.gameObject.SetActive(false);
        newlistScoreQuest.Add(questItem);
    }
    #endregion

    #region Accumulated Score

    /// <summary>
    /// True while loop animates the gauge. PreSetAccumulatedScore sets it, and loop or the OK
    /// button clears it.
    /// </summary>
    private bool disPlayAccumulatedScore = false;
    /// <summary>
    /// Shown gauge value, starting at the stored accumulated score.
    /// </summary>
    private long dispAccScore = 0;
    /// <summary>
    /// Goal the gauge fills toward, either CumulativeScore1 or CumulativeScore2.
    /// </summary>
    private long dispAccGoalScore = 0;
    private float dispAccVelocity = 0f;
    private LoopVerticalScrollRect loopScrollrect;
    float displayElapseTime = 0f;
    int displayScoreQuestMaxCount;
    Animation scoreMaxAnim;

    /// <summary>
    /// Sets the gauge's starting state from the accumulated score stored before this game and picks
    /// its goal. While any quest in the episode's OpenCondition is unmet and the stored score is at
    /// or below CumulativeScore1, the goal is CumulativeScore1 with the key icon. Otherwise the
    /// goal is CumulativeScore2 with the reward item's icon. Example: a stored 8,000 against a
    /// CumulativeScore1 of 10,000 starts at a fill of 0.8.
    /// </summary>
    void PreSetAccumulatedScore()
    {
        var dispCurrentScore = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(
        ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID);
        dispAccScore = dispCurrentScore;

        // The speed per second is half the total gain, so the gauge spends about two seconds on
        // it.
        dispAccVelocity = (Score + IngameQuestScore + treasureScore) / 2f;

        // 모든 퀘스트 다했는지 
        var episode = ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeInfo();

        float curValue = 0.0f;
        bool allQuestComplete = true;
        // A quest counts as met when the player's value has reached its Postcondition value.
        // Quests not found in the table are skipped.
        for (int i = 0; i < episode.OpenCondition.Length; ++i)
        {
            var questInfo = ElsarixFramework.MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(episode.OpenCondition[i]);
            if (questInfo != null)
            {
                var questData = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetQuestData(questInfo.Id);

                if (questData == null || questData.Value < questInfo.Postcondition.Value)
                {
                    allQuestComplete = false;
                    break;
                }
            }
        }

        // 에피소드 60의 경우 예외처리 필요 
        if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.IsLastEpisode())
        {
            allQuestComplete = true;
        }

        if (allQuestComplete == false && episode.CumulativeScore1 >= dispCurrentScore)
        {
            sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", dispCurrentScore, episode.CumulativeScore1);
            curValue = (float)dispCurrentScore / (float)episode.CumulativeScore1;
            sp_img_CharImg.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_EposodeKey");
            sp_img_CharPiece.enabled = false;

            dispAccGoalScore = episode.CumulativeScore1;
        }
        else
        {
            // The first number is capped at the goal, so 25,000 against 20,000 shows
            // 20,000/20,000.
            sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", 
                dispCurrentScore <= episode.CumulativeScore2 ? dispCurrentScore : episode.CumulativeScore2, 
                episode.CumulativeScore2);

            curValue = (float)dispCurrentScore / (float)episode.CumulativeScore2;
            sp_img_CharImg.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(episode.RewardItemId).Icon); 

            sp_img_CharPiece.enabled = true;

            dispAccGoalScore = episode.CumulativeScore2;
        }
        sp_img_Gage.fillAmount = curValue;
        // A full gauge plays scoreMax. Otherwise the animation stops and the gauge color is reset
        // to white.
        if (curValue >= 1)
        {
            scoreMaxAnim.Play("scoreMax");
        }
        else
        {
            scoreMaxAnim.Stop();
            sp_img_Gage.color = Color.white;
        }

        // Only a partly filled gauge is animated. A full one goes straight to the final state.
        if (curValue < 1f)
        {
            disPlayAccumulatedScore = true;
        }
        else
        {
            SetAccumulatedScore();
        }
    }

    /// <summary>
    /// Sets the final gauge state with this game's total added. If CumulativeScore1 is now reached
    /// while some episode quest is unmet, it shows the clear icon at full fill, records an
    /// Achieve_Episode behavior, marks the episode cleared and returns before the best-score check.
    /// Otherwise it shows progress toward CumulativeScore1 or CumulativeScore2 as
    /// PreSetAccumulatedScore does, adds the reward count, and then compares the game total with
    /// the episode best.
    /// </summary>
    void SetAccumulatedScore()
    {
        var dispCurrentScore = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetMyEpisodeAccumulatedScore(
            ElsarixFramework.MonoSingleton<PlayerData>.instance.CurEpisodeID) +
            Score + IngameQuestScore + treasureScore;
        
        // 모든 퀘스트 다했는지 
        var episode = ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeInfo();

        float curValue = 0.0f;
        bool allQuestComplete = true;
        for (int i = 0; i < episode.OpenCondition.Length; ++i)
        {
            var questInfo = ElsarixFramework.MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(episode.OpenCondition[i]);
            if (questInfo != null)
            {
                var questData = ElsarixFramework.MonoSingleton<PlayerData>.instance.GetQuestData(questInfo.Id);

                if (questData == null || questData.Value < questInfo.Postcondition.Value)
                {
                    allQuestComplete = false;
                    break;
                }
            }
        }

        // 에피소드 60의 경우 예외처리 필요 
        if (ElsarixFramework.MonoSingleton<EpisodeTableMgr>.instance.IsLastEpisode())
        {
            allQuestComplete = true;
        }

        // Example: a stored 8,000 plus a 4,000 gain gives 12,000, which reaches a CumulativeScore1
        // of 10,000, so this path is taken.
        if (allQuestComplete == false && episode.CumulativeScore1 <= dispCurrentScore)
        {
            sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", dispCurrentScore, episode.CumulativeScore1);
            sp_img_CharImg.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_ingame_Clear");
            sp_img_Gage.fillAmount = 1f;

            // 퀘스트 성공체크 하지 않은 경우에 한하여 클리어 체크 전송 조건 충족 
            ElsarixFramework.MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(
                QuestTableMgr.PostconditionType.Achieve_Episode, 1);
            ElsarixFramework.MonoSingleton<OngoingGameDataMgr>.instance.SetClearEpisode(true);
            return;
        }
        else
        {
            if (episode.CumulativeScore1 >= dispCurrentScore && allQuestComplete == false)
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}", dispCurrentScore, episode.CumulativeScore1);
                curValue = (float)dispCurrentScore / (float)episode.CumulativeScore1;
                sp_img_CharImg.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite("icon_EposodeKey");
                sp_img_CharPiece.enabled = false;
                // No reward count is shown while the key goal is active.
                sp_txt_rewardCount.gameObject.SetActive(false);
            }
            else
            {
                sp_txt_RewardPersent.text = string.Format("{0:#,##0}/{1:#,##0}",
                    dispCurrentScore <= episode.CumulativeScore2 ? dispCurrentScore : episode.CumulativeScore2,
                    episode.CumulativeScore2);

                curValue = (float)dispCurrentScore / (float)episode.CumulativeScore2;
                sp_img_CharImg.sprite = ElsarixFramework.MonoSingleton<ElsarixFramework.DataMgr>.instance.GetSprite(ElsarixFramework.MonoSingleton<ItemTableMgr>.instance.GetItemData(episode.RewardItemId).Icon);

                sp_img_CharPiece.enabled = true;
                // The reward count reads "x" followed by RewardAmount, for example x3.
                sp_txt_rewardCount.text = "x" + episode.RewardAmount.ToString();
                sp_txt_rewardCount.gameObject.SetActive(true);
            }

            sp_img_Gage.fillAmount = curValue;
            if (curValue >= 1)
            {
                scoreMaxAnim.Play("scoreMax");
            }
            else
            {
                scoreMaxAnim.Stop();
                sp_img_Gage.color = Color.white;
            }

        }

        // 우선 스테이지에서 쌓은 스코어 정보가 유저 상세 정보를 갱신한 후에 처리하도록 한다.
        if (Score + IngameQuestScore + treasureScore > MonoSingleton<PlayerData>.instance.GetMyEpisode_BestScore(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            // When the game total beats the stored episode best, this records an UpBestScore
            // behavior and plays the best-score sound. The effect is shown only while ClosePopup
            // is false.
            ElsarixFramework.MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.UpBestScore, 1);
            ElsarixFramework.SoundMgr.PlaySound2D(ElsarixFramework.ESOUND_TYPE.UI, "BestScore");
            if (ClosePopup == false)
                m_ScoreEffect.SetActive(true);
        }
    }
    #endregion
}
