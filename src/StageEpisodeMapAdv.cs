/*
 * Runs the adventure episode map popup. It registers static delegates so other objects can open
 * the reward list or snap map buttons onto anchor points here. On opening it builds the area list
 * once, scrolls the holder to the area of the current episode, and may play an episode-unlock
 * sequence. It also refreshes the ranking-reward alarm. The static isClear flag lasts across
 * openings, so a cleared episode plays the unlock sequence only on the first opening that reports
 * it. Ranking rewards are fetched from the server when no earlier list is cached or a day of
 * server time has passed since the last fetch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

public class StageEpisodeMapAdv : Stage
{
    /// <summary>
    /// Set in init to MoreItemOpen, so callers outside this class can show the reward list only
    /// after this popup has been initialised.
    /// </summary>
    public static OpenRewardPopup m_OpenRewardPopup = null;
    public delegate void OpenRewardPopup(List<ItemInfo> info);

    /// <summary>
    /// Set in init to SetPositionGoldMapButton. The two fields below are set to the BMO and
    /// special-map versions.
    /// </summary>
    public static SetPositionGoldMapBtn m_setPositionGoldMapBtn;

    public static SetPositionBMOMapBtn m_setPositionBMOMapBtn;

    public static SetPositionBMOMapBtn m_setPositionSpecialBtn;

    public delegate void SetPositionBMOMapBtn(GameObject bmoMapObj);

    public delegate void SetPositionGoldMapBtn(GameObject goldMapObj);

    public delegate void SetPositionSpecialMapBtn(GameObject specialObj);

    ListItemManager<ListItemRewardItem> m_RewardItemList = new ListItemManager<ListItemRewardItem>();

    public GameObject sp_obj_EpisodeBtnHolder
    {
        get;
        set;
    }
    public Text sp_txt_BtnTitle
    {
        get;
        set;
    }
    public Text sp_txt_Title
    {
        get;
        set;
    }
    public GameObject sp_obj_RewardPopup
    {
        get;
        set;
    }

    public GameObject sp_obj_RewardItemHolder
    {
        get;
        set;
    }

    public ScrollRect sp_scl_Episode
    {
        get;
        set;
    }

    public GameObject sp_obj_unlockBg
    {
        get;
        set;
    }

    public GameObject sp_obj_goldMapPos
    {
        get;
        set;
    }
        
    public GameObject sp_obj_bmoMapPos
    {
        get;
        set;
    }

    public GameObject sp_obj_SpecialMapPos
    {
        get;
        set;
    }

    public GameObject sp_obj_RevivalInfoPopup
    {
        get;
        set;
    }

    public Text sp_txt_Wouldyou
    {
        get;
        set;
    }

    public Text sp_txt_revivalTitle
    {
        get;
        set;
    }

    public Text sp_txt_revivalInfo
    {
        get;
        set;
    }

    /// <summary>
    /// Set to true when the opening hashtable holds a non-empty "returnAdventureRunLobby" value.
    /// Every other opening resets it to false.
    /// </summary>
    public static bool returnStageAdventureRun;

    //에피소드 맵 지역 목록
    private ListItemManager<ListItemEpisodeMapArea> ep_list = new ListItemManager<ListItemEpisodeMapArea>();

    private string openPopupType = string.Empty;
    //맵에 배경추가 : 배경 추가에 따른 스크롤 조정 숫자
    private int[] AreaEpisodeMax = { 0, 7, 11 };//여기 숫자는 들어가는 지역 변경점까지의 에피소드 수 , 0으로 시작합니다.
    private float[] AreaAnchorPositionY = { 2559f, 1673f, 1164.9f };//이 숫자는 각 배경이 시작하는 Holder의 Y 앵커포지션입니다.

    /// <summary>
    /// Static, so it survives between openings. It blocks replaying the unlock sequence while
    /// consecutive openings keep reporting the same clear.
    /// </summary>
    public static bool isClear;


    private int SelectEpisordId;

    private bool firstSet;

    /// <summary>
    /// Holds the server time of the last ranking fetch. init overwrites it, and the ranking-reward
    /// click compares against it.
    /// </summary>
    private DateTime RefreshTime = DateTime.Now; 

    public GameObject sp_obj_RankingAlarm
    {
        get;
        set;
    }

    public override void init()
    {
        StageLobby.instance.SetTitleFont(sp_txt_Title);

        m_OpenRewardPopup = new OpenRewardPopup(MoreItemOpen);
        m_setPositionGoldMapBtn = new SetPositionGoldMapBtn(SetPositionGoldMapButton);
        m_setPositionBMOMapBtn = new SetPositionBMOMapBtn(SetPositionBMOMapButton);
        m_setPositionSpecialBtn = new SetPositionBMOMapBtn(SetPositionSpecialButton);

        //초기 다국어 처리
        sp_txt_Title.text = LocalizationMgr.GetMessage(10705);//지명수배자 포스터
        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(11210);//모험 시작
        sp_txt_Wouldyou.text = LocalizationMgr.GetMessage(10803);////부활 에피소드 진입가능
        sp_txt_revivalTitle.text = LocalizationMgr.GetMessage(10801);////부활 에피소드 진입가능
        sp_txt_revivalInfo.text = LocalizationMgr.GetMessage(70038);////부활 에피소드 설명
        // Starts the one-day refresh window at the server time of initialisation rather than the
        // device clock.
        RefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime;
                
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        sp_scl_Episode.enabled = true;
        sp_obj_unlockBg.SetActive(false);
        sp_obj_RevivalInfoPopup.SetActive(false);

        SelectEpisordId = MonoSingleton<PlayerData>.instance.CurEpisodeID;
        // The area list and the scroll position depend on SelectEpisordId, so it must be read
        // first.
        AddEpiTest();

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);

        openPopupType = string.Empty;

        if (hash != null)
        {
            // openPopupType is set only for the exact "RewardPopup" type and is emptied on every
            // other opening.
            if (hash.ContainsKey("Type") && hash["Type"].Equals("RewardPopup"))
            {
                openPopupType = hash["Type"].ToString();
            }
        }

        returnStageAdventureRun = false;
        if (hash != null)
        {
            if (hash.ContainsKey("returnAdventureRunLobby"))
            {

                if (hash["returnAdventureRunLobby"].ToString() != string.Empty)
                {
                    returnStageAdventureRun = true;
                }
            }
        }

        if (hash != null)
        {
            // Episode ids of 10000 and above never trigger the unlock sequence and always reset
            // isClear.
            if (hash.ContainsKey("ClearEpisode")
                && SelectEpisordId < 10000)
            {
                bool m_isClear = (bool)hash["ClearEpisode"];

                // Unlock plays on the first reported clear, unless the current episode is the last
                // one. A later opening without a clear resets the flag so the next clear can play
                // again.
                if (m_isClear && !isClear)
                {
                    isClear = true;

                    if (MonoSingleton<PlayerData>.instance.CurEpisodeID != MonoSingleton<EpisodeTableMgr>.instance.GetLastEpisodeID())
                    {
                        StartCoroutine(Co_UnlockEpisode());
                    }
                }
                else
                {
                    isClear = false;
                }
            }
            else
            {
                isClear = false;
            }
        }
        else
        {
            isClear = false;
        }

        AlarmControll();
    }

    protected override void setVariable()
    {

    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Back":     //확인
                // Back is ignored while PlayerData reports an animation running, such as the
                // unlock sequence.
                if (!MonoSingleton<PlayerData>.instance.IsAnimationing())
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true);
                    if (PopupCallback != null)
                        PopupCallback("No");
                }
                break;
            case "Button_Confirm":     //확인
                sp_obj_RewardPopup.SetActive(false);
                break;
            case "Button_revivalClose":    
                sp_obj_RevivalInfoPopup.SetActive(false);
                break;
            case "sp_obj_RankingReward":
                TimeSpan TimeBetween = MonoSingleton<PlayerData>.instance.m_ServerDateTime - RefreshTime;
                // Refreshes when no previous ranking list is cached or one full day of server time
                // has passed. Otherwise the reward popup opens with the data already held.
                if (MonoSingleton<PlayerData>.instance.GetPrevRankingAllList().Count <= 0 || TimeBetween.TotalDays >= 1)
                {
                    RefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime; 
                    GetMyRankingRewardAll(true);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageAllRankingReward", null, (str) =>
                         {
                         }, false);
                }
                break;
        }
    }

    private void AlarmControll()
    {
        MonoSingleton<PlayerDataMgr>.instance.GetRankRewardCheck((p, success) =>
        {
            if (success)
            {
                // The alarm shows if any of the four weekly or daily, total or friend reward flags
                // equals "N", and it only changes when the server check succeeds.
                bool IsOpen = MonoSingleton<PlayerData>.instance.m_AbleWeeklyTotalRankReward == "N"
                  || MonoSingleton<PlayerData>.instance.m_AbleWeeklyFriendRankReward == "N"
                  || MonoSingleton<PlayerData>.instance.m_AbleDailyTotalRankReward == "N"
                  || MonoSingleton<PlayerData>.instance.m_AbleDailyFriendRankReward == "N" ? true : false;

                sp_obj_RankingAlarm.SetActive(IsOpen);
            }
        });
    }
    //내 Ranking 보상을 가져온다  
    private void GetMyRankingRewardAll(bool IsOpen)
    {
        // On success, true opens the ranking reward popup. False shows a one-button message that
        // closes every popup when it answers "No".
        PlayerDataMgr.instance.GetMyRankingRewardAll(MonoSingleton<PlayerData>.instance.GetAllFriendList(), (p, success) =>
        {
            if (success)
            {
                if (IsOpen)
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageAllRankingReward", null, (str) =>
                         {
                         }, false);
                }
                else
                {
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50101)), (str) =>
                        { if (str == "No")
                            {
                                MonoSingleton<StageMgr>.instance.CloseAllPopup();
                            }
                        }, false);
                }
            }
        });
    }

    /// <summary>
    /// 획득 아이템 팝업
    /// </summary>
    /// <param name="info"></param>
    private void MoreItemOpen(List<ItemInfo> info)
    {
        // List items are reused and the pool only grows. For example, with 5 pooled items and 3
        // rewards, items 0 to 2 are filled and items 3 and 4 are cleared by the next loop.
        for (int i = 0; i < info.Count; i++)
        {
            if (m_RewardItemList.GetList().Count <= i)
            {
                m_RewardItemList.Add(sp_obj_RewardItemHolder, "ListItemRewardItem");
            }

            m_RewardItemList.GetList()[i].setInfo(info[i]);
        }

        for (int i = info.Count, iMax = m_RewardItemList.GetList().Count; i < iMax; i++)
        {
            m_RewardItemList.GetList()[i].Clear();
        }

        sp_obj_RewardPopup.SetActive(true);

        // Records one ShowObtainableItems behaviour each time the reward list is shown.
        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.ShowObtainableItems, 1, 0, string.Empty);
    }

    private void OnDisable()
    {
        if (sp_obj_RewardPopup != null)
        {
           // Hides the reward list so it does not reappear when the popup is next enabled.
           sp_obj_RewardPopup.SetActive(false);
        }
        
    }

    private void AddEpiTest()
    {
        // This count decides how many area items are built. The list is built only on the first
        // opening.
        int areaCount = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MapAreaImageCount"); ;

        if (!firstSet)
        {
            for (int i = 0; i < areaCount; i++)
            {
                ep_list.Add(sp_obj_EpisodeBtnHolder, "ListItemEpisodeMapArea");
            }

            for (int i = 0; i < areaCount; i++)
            {
                // Items get reversed indices. With 3 areas, list positions 0, 1 and 2 receive 2, 1
                // and 0.
                ep_list.GetList()[i].Set(areaCount - 1 - i);
            }
            firstSet = true;
        }

        // This method only hides the special-map anchor, when there is no special shop event or
        // the config value is 0.
        if (MonoSingleton<PlayerData>.instance.m_IsSpecialShopEvent == false
            || MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseSpecialEventMapIcon") == 0)
        {
            sp_obj_SpecialMapPos.SetActive(false);
        }

        SetAnchoredPosition();
    }

    private void SetAnchoredPosition()
    {
        RectTransform objRectTransform = sp_obj_EpisodeBtnHolder.GetComponent<RectTransform>();

        // For example, episode 9 exceeds 0 and 7 but not 11, so Y becomes 1673. Episode 12 gives
        // 1164.9, and ids up to 0 leave the position unchanged. Ids from 10000 use the first Y. X
        // is taken from the holder rect's x.
        if (SelectEpisordId < 10000)
        {
            for (int i = 0; i < AreaEpisodeMax.Length; i++)
            {
                if (SelectEpisordId > AreaEpisodeMax[i])
                {
                    objRectTransform.anchoredPosition = new Vector2(objRectTransform.rect.x, AreaAnchorPositionY[i]);
                }
            }
        }
        else
        {
            objRectTransform.anchoredPosition = new Vector2(objRectTransform.rect.x, AreaAnchorPositionY[0]);
        }
  
    }

    private IEnumerator Co_UnlockEpisode()
    {
        sp_obj_unlockBg.SetActive(true);
        // Scrolling is disabled and the unlock background covers the map during the sequence.
        sp_scl_Episode.enabled = false;

        MonoSingleton<PlayerData>.instance.ActiveAnimation(true);
        // The event name carries the selected episode id, so only listeners registered for that id
        // react.
        MonoSingleton<ListenerManager>.instance.SendDirectEvent("clearEpisodeUnLock" + SelectEpisordId);
        yield return new WaitForSeconds(3.0f);

        // The revival info popup appears only when the selected episode is the one right after the
        // configured revival episode.
        if (SelectEpisordId == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("EpisodeIdForRevival") + 1)
        {
            sp_obj_RevivalInfoPopup.SetActive(true);
        }

        MonoSingleton<PlayerData>.instance.ActiveAnimation(false);

        sp_scl_Episode.enabled = true;
        sp_obj_unlockBg.SetActive(false);
    }

    private void SetPositionGoldMapButton(GameObject goldMapBtn)
    {
        if (goldMapBtn != null
            && sp_obj_goldMapPos != null)
        {
            // Assigning the parent keeps the world position, so the local position is then zeroed
            // to snap the button onto the anchor. Nothing happens if either object is null.
            goldMapBtn.transform.parent = sp_obj_goldMapPos.transform;
            goldMapBtn.transform.localPosition = Vector3.zero;
        } 
     }

    private void SetPositionBMOMapButton(GameObject bmoMapBtn)
    {
        if (bmoMapBtn != null
            && sp_obj_bmoMapPos != null)
        {
            bmoMapBtn.transform.parent = sp_obj_bmoMapPos.transform;
            bmoMapBtn.transform.localPosition = Vector3.zero;
        }
    }

    private void SetPositionSpecialButton(GameObject specialBtn)
    {
        if (specialBtn != null
            && sp_obj_SpecialMapPos != null)
        {
            specialBtn.transform.parent = sp_obj_SpecialMapPos.transform;
            specialBtn.transform.localPosition = Vector3.zero;
        }

    }
}
