/*
 * Olympic ranking popup with two tabs, Weekly and Daily. On opening it picks the Weekly tab the
 * first time in a week and Daily otherwise, based on an encrypted stored timestamp. Each tab
 * change makes sure ten rank rows exist, then requests the ranking for the chosen type; the reply
 * fills the rows, the MVP panel and two deadlines. loop then redraws the weekly end time and the
 * daily refresh time. On the Weekly tab only, it also redraws an extra days-and-hours line.
 */
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;

using System;
using System.Collections;
using System.Collections.Generic;

public class StageOlympicPopup : Stage
{
    /// <summary>
    /// Number of rank rows, created once and reused across tab changes.
    /// </summary>
    const int RankingCountMAX = 10;

    private RankingTableMgr.RankingRewardType m_CurRankingType = RankingTableMgr.RankingRewardType.Weekly;
    private ListItemManager<ListItemOlympic> listItemOlympics = new ListItemManager<ListItemOlympic>();

    /// <summary>
    /// Daily and weekly deadlines, computed from the server time in PlayerData plus seconds from
    /// the reply.
    /// </summary>
    private DateTime remainTime_d;
    private DateTime remainTime_w;
    /// <summary>
    /// Stays false until the first successful reply, so loop draws nothing before the deadlines are
    /// known.
    /// </summary>
    private bool isTimer = false;

    private DateTime firstOpen; 

    #region Init Callback
    public Text sp_txt_Confirm { get; set; }
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_GameInfo { get; set; }
    public GameObject sp_obj_LastWeeklyOn { get; set; }
    public GameObject sp_obj_ThisWeeklyOn { get; set; }
    public GameObject sp_obj_WeeklyRewardHolder { get; set; }
    public Text sp_txt_Ranking { get; set; }
    public Text sp_txt_RankingFlag { get; set; }
    public Text sp_txt_RankingReward { get; set; }
    public Text sp_txt_Refresh { get; set; }
    public Text sp_txt_RefreshTime { get; set; }
    public Text sp_txt_OlympicEnd { get; set; }
    public Text sp_txt_OlympicEndTime { get; set; }
    public Image sp_img_MVPRewardIcon { get; set; }
    public Image sp_img_MVPFlagIcon { get; set; }
    public Image sp_img_MVPCharIcon { get; set; }
    public Text sp_txt_HeartFreeTime { get; set; }
    public Text sp_txt_MVPNickName { get; set; }
    public Text sp_txt_TotalPlayTime { get; set; }
    public Text sp_txt_MVPInfo { get; set; }
    #endregion

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        // A first open in the week stores the current UTC time, which later calls compare against
        // this week's Monday.
        if (CheckFirstOpen())
        {
            UTIL.PreSetStringWithEncrypt("FirstOlympicOpen", DateTime.UtcNow.ToString());
            m_CurRankingType = RankingTableMgr.RankingRewardType.Weekly;
        }
        else
        {
            m_CurRankingType = RankingTableMgr.RankingRewardType.Daily;
        }
        TabController();
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Confirm":
            case "Button_Close":
                StageMgr.instance.CloseCurPopup(true, true);
                if (PopupCallback != null) PopupCallback("No");
                break;
            case "Button_LastWeeklyOff":
                // Pressing the tab that is already active does nothing, which avoids a repeated
                // server request.
                if (sp_obj_LastWeeklyOn.activeSelf) { return; }

                m_CurRankingType = RankingTableMgr.RankingRewardType.Weekly;
                TabController();
                break;
            case "Button_ThisWeeklyOff":
                if (sp_obj_ThisWeeklyOn.activeSelf) { return; }

                m_CurRankingType = RankingTableMgr.RankingRewardType.Daily;
                TabController();
                break;
        }
    }

    public override void loop()
    {
        SetRangkingTime();
    }

    private bool CheckFirstOpen()
    {
        // Midnight UTC of this week's Monday: on Wednesday (3) it adds 1 - 3 = -2 days; on Sunday
        // (0) it adds 1 day, giving the following Monday.
        DateTime comp = DateTime.UtcNow.Date.AddDays(Convert.ToInt32(DayOfWeek.Monday) - Convert.ToInt32(DateTime.UtcNow.Date.DayOfWeek));

        // No stored timestamp means the popup counts as opened for the first time.
        if (!string.IsNullOrEmpty(UTIL.PreGetStringWithDecrypt("FirstOlympicOpen", string.Empty)))
        {
            // Parsed with the current culture, matching the ToString() used when the value was
            // saved. A value saved under another culture that does not parse counts as a first
            // open.
            if (!DateTime.TryParse(UTIL.PreGetStringWithDecrypt("FirstOlympicOpen", string.Empty), out firstOpen))
            {
                return true;
            }
        }
        else
        {
            return true;
        }

        // A timestamp from before this Monday counts as a new week, for example one saved last
        // Tuesday when today is Wednesday. The stored value is then cleared and true returned, and
        // OnPopupOpened saves the new time. On Sundays this branch returns false.
        if (DateTime.Compare(comp, firstOpen) > 0)
        {
            if (DateTime.UtcNow.DayOfWeek != DayOfWeek.Sunday)
            {
                UTIL.PreSetStringWithEncrypt("FirstOlympicOpen", string.Empty);
                return true;
            }
        }
        return false;
    }

    private void LocalInit()
    {
        sp_txt_Confirm.text = LocalizationMgr.GetMessage(10000);

        sp_txt_Title.text = LocalizationMgr.GetMessage(80000);
        sp_txt_GameInfo.text = LocalizationMgr.GetMessage(80001);
        sp_txt_Ranking.text = LocalizationMgr.GetMessage(10932);
        sp_txt_RankingFlag.text = LocalizationMgr.GetMessage(80002);
        sp_txt_RankingReward.text = LocalizationMgr.GetMessage(12101);
        sp_txt_Refresh.text = LocalizationMgr.GetMessage(80003);
        sp_txt_OlympicEnd.text = LocalizationMgr.GetMessage(80004);
        sp_txt_MVPInfo.text = LocalizationMgr.GetMessage(80005);
    }

    private void TabController()
    {
        // The Weekly type shows the LastWeekly marker and the Daily type the ThisWeekly marker;
        // both request the list for the chosen type.
        switch (m_CurRankingType)
        {
            case RankingTableMgr.RankingRewardType.Daily:
                sp_obj_LastWeeklyOn.SetActive(false);
                sp_obj_ThisWeeklyOn.SetActive(true);
                GetOlympicList(m_CurRankingType);
                break;
            case RankingTableMgr.RankingRewardType.Weekly:
                sp_obj_LastWeeklyOn.SetActive(true);
                sp_obj_ThisWeeklyOn.SetActive(false);
                GetOlympicList(m_CurRankingType);
                break;
        }
    }

    private void GetOlympicList(RankingTableMgr.RankingRewardType m_CurRankingType)
    {
        CreateListItem();

        // On a failed request nothing changes: rows keep their earlier content and the timer keeps
        // its earlier deadlines.
        MonoSingleton<PlayerDataMgr>.instance.GetOlympicList(m_CurRankingType, delegate (TangentFramework.HttpNetwork.Packet p, bool success)
        {
            if(success)
            {
                CustomNetwork.OlympicInfo packet = p as CustomNetwork.OlympicInfo;
                SetRankingInfo(packet.rank);
                SetMVPInfo(packet.mvp);

                remainTime_d = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(packet.time_d);
                remainTime_w = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(packet.time_w);
                isTimer = true;
            }
        });
    }

    private void CreateListItem()
    {
        // Rows are created only when fewer than ten exist, so tab changes do not add more.
        if (listItemOlympics != null && listItemOlympics.GetList().Count >= RankingCountMAX) { return; }

        for (int i = 0; i < RankingCountMAX; i++)
        {
            listItemOlympics.Add(sp_obj_WeeklyRewardHolder, "ListItemOlympic");
        }
    }

    private void SetRankingInfo(CustomNetwork.OlympicRank[] olympicInfo)
    {
        List<RankingInfo> clone = MonoSingleton<RankingTableMgr>.instance.GetRankingInfoByType(RankingTableMgr.RankingType.Olympic, RankingTableMgr.RankingRewardType.Weekly);
        int rankCount = 0;
        // Every row is filled: rows with a server entry use that entry's rank r, and the rest show
        // their 1-based position with no entry. With three entries, rows 0-2 show the server ranks
        // and rows 3-9 show empty ranks 4 to 10.
        for (int i = 0; i < listItemOlympics.GetList().Count; i++)
        {
            rankCount++;
            if (i < olympicInfo.Length)
            {
                // The reward is the first reward of the Olympic weekly table row whose MinValue
                // equals the rank, so every rank shown needs such a row.
                RankingRewawrdInfo rewardInfo = clone.Find(item => item.MinValue == olympicInfo[i].r).ListRankingReward[0];
                listItemOlympics.GetList()[i].SetUI(olympicInfo[i].r, olympicInfo[i], rewardInfo);
            }
            else
            {
                RankingRewawrdInfo rewardInfo = clone.Find(item => item.MinValue == rankCount).ListRankingReward[0];
                listItemOlympics.GetList()[i].SetUI(rankCount, null, rewardInfo);
            }
        }
    }

    private void SetMVPInfo(CustomNetwork.OlympicMVP[] mvpInfo)
    {
        string tempData = string.Empty;
        if (mvpInfo.Length > 0)
        {
            // The flag sprite key comes from the string config entry flag_ plus the MVP's c value,
            // falling back to flag_NoFlag.
            if (!(MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData(string.Format("flag_{0}", mvpInfo[0].c), out tempData)))
            {
                MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("flag_NoFlag", out tempData);
            }
            sp_img_MVPFlagIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(tempData);
            // The character sprite name is the item icon name with "nr" appended.
            sp_img_MVPCharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(string.Format("{0}{1}", MonoSingleton<ItemTableMgr>.instance.GetItemData(mvpInfo[0].ch).Icon, "nr"));
            sp_txt_MVPNickName.text = mvpInfo[0].n;
            // The time string is split on a slash or backslash into four numbers; the first times
            // 24 plus the second gives the first field, so "1/2/30/5" shows 26:30:05.
            string[] temp = mvpInfo[0].t.Split('/', '\\');
            sp_txt_TotalPlayTime.text = string.Format("{0}:{1}:{2}", (int.Parse(temp[0]) * 24 + int.Parse(temp[1])).ToString("00"), int.Parse(temp[2]).ToString("00"), int.Parse(temp[3]).ToString("00"));
        }
        else
        {
            // Without an MVP the panel shows item 101's icon, "-" and 00:00.
            MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("flag_NoFlag", out tempData);
            sp_img_MVPFlagIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(tempData);
            sp_img_MVPCharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(string.Format("{0}{1}", MonoSingleton<ItemTableMgr>.instance.GetItemData(101).Icon, "nr"));
            sp_txt_MVPNickName.text = "-";
            sp_txt_TotalPlayTime.text = "00:00";
        }
        List<RankingInfo> clone = MonoSingleton<RankingTableMgr>.instance.GetRankingInfoByType(RankingTableMgr.RankingType.OlympicMVP, RankingTableMgr.RankingRewardType.Weekly);
        // The MVP reward icon is the first reward of the first OlympicMVP weekly table row,
        // whatever the server returned.
        RankingRewawrdInfo rewardInfo = clone[0].ListRankingReward[0];
        string itemIcon = MonoSingleton<ItemTableMgr>.instance.GetItemData(rewardInfo.ItemId).Icon;
        sp_img_MVPRewardIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemIcon);
    }

    private void SetRangkingTime()
    {
        if (!isTimer) { return; }

        // Both spans measure the deadlines against the current UTC time.
        TimeSpan span_d = remainTime_d - DateTime.UtcNow;

        TimeSpan span = remainTime_w - DateTime.UtcNow;
        int remainHours = span.Hours;
        int remainMinutes = span.Minutes;
        int remainDays = span.Days;
        int remainSeconds = span.Seconds;

        // Days are folded into hours: 2 days 5 hours 7 minutes shows 53:07.
        sp_txt_OlympicEndTime.text = string.Format("{0}:{1}", (remainDays * 24 + remainHours).ToString("00"), remainMinutes.ToString("00"));
        if (m_CurRankingType == RankingTableMgr.RankingRewardType.Weekly)
        {
            // On the Weekly tab the same span is also shown as "2 day 05:07"; on Daily the text is
            // emptied.
            sp_txt_HeartFreeTime.text = string.Format("{0} day {1}:{2}", remainDays, remainHours.ToString("00"), remainMinutes.ToString("00"));
        }
        else
        {
            sp_txt_HeartFreeTime.text = string.Empty;
        }

        remainHours = span_d.Hours;
        remainMinutes = span_d.Minutes;
        remainDays = span_d.Days;
        remainSeconds = span_d.Seconds;
        // The daily refresh time uses the same hours:minutes format as the weekly end time.
        sp_txt_RefreshTime.text = string.Format("{0}:{1}", (remainDays * 24 + remainHours).ToString("00"), remainMinutes.ToString("00"));
    }
}
