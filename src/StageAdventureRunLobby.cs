/*
 * Drives the ranking popup: every tab, page or reward action ends in RequestRank. RequestRank asks
 * the server for a page and, only on success, records the page and calls ShowRank to redraw from
 * PlayerData. The daily/weekly choice lives in PlayerData, so it survives closing the popup. The
 * all/friends choice lives here and goes back to all players on each opening. loop counts down to
 * the refresh time that ShowRank last worked out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The episode ranking, opened from the run lobby: the current episode's daily or weekly board
/// (PlayerData.m_CurRankingType), of all players or of friends, a page of ListItemRanking rows at
/// a time; the player's own rank and score, the countdown to the board's refresh, the medals held,
/// and the board's reward while its flag allows it.
/// </summary>
public class StageAdventureRunLobby : Stage
{
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_EpisodeName { get; set; }
	public Text sp_txt_DailyTab { get; set; }
	public Text sp_txt_WeeklyTab { get; set; }
	public Text sp_txt_TotalTab { get; set; }
	public Text sp_txt_FriendTab { get; set; }
	public GameObject sp_obj_DailyOn { get; set; }
	public GameObject sp_obj_WeeklyOn { get; set; }
	public GameObject sp_obj_TotalOn { get; set; }
	public GameObject sp_obj_FriendOn { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public Button sp_btn_PrevPage { get; set; }
	public Button sp_btn_NextPage { get; set; }
	public Text sp_txt_Page { get; set; }
	public Text sp_txt_MyRankTitle { get; set; }
	public Text sp_txt_MyRank { get; set; }
	public Text sp_txt_MyScore { get; set; }
	public Text sp_txt_RefreshTitle { get; set; }
	public Text sp_txt_RefreshTime { get; set; }
	public Text sp_txt_MedalTitle { get; set; }
	public Text sp_txt_Medal { get; set; }
	public Button sp_btn_Reward { get; set; }
	public Text sp_txt_Reward { get; set; }

	private ListItemManager<ListItemRanking> m_RankItemList = new ListItemManager<ListItemRanking>();
	/// <summary>
	/// Total means all players and Friend means friends; it chooses both the request that is sent
	/// and the list that is read back.
	/// </summary>
	private ListItemRanking.RankingType m_RankType = ListItemRanking.RankingType.Total;
	/// <summary>
	/// The page last shown successfully, counted from 1; RequestRank sets it only after the server
	/// answers.
	/// </summary>
	private int m_Page = 1;
	/// <summary>
	/// Set by ShowRank and read every frame by loop.
	/// </summary>
	private DateTime m_RefreshTime;

	public override void init()
	{
		LocalInit();
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		sp_txt_EpisodeName.text = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID).Name;
		// Daily or weekly is not reset here, so the board opens on whichever one PlayerData last
		// held.
		m_RankType = ListItemRanking.RankingType.Total;
		RequestRank(1);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup();
				if (PopupCallback != null)
					PopupCallback("No");
				break;
			case "Button_DailyTab":
				MonoSingleton<PlayerData>.instance.m_CurRankingType = RankingTableMgr.RankingRewardType.Daily;
				// Changing board always starts again from page 1.
				RequestRank(1);
				break;
			case "Button_WeeklyTab":
				MonoSingleton<PlayerData>.instance.m_CurRankingType = RankingTableMgr.RankingRewardType.Weekly;
				RequestRank(1);
				break;
			case "Button_TotalTab":
				m_RankType = ListItemRanking.RankingType.Total;
				RequestRank(1);
				break;
			case "Button_FriendTab":
				m_RankType = ListItemRanking.RankingType.Friend;
				RequestRank(1);
				break;
			case "sp_btn_PrevPage":
				// ShowRank disables these buttons on the first and last page, so the page asked
				// for stays in range.
				RequestRank(m_Page - 1);
				break;
			case "sp_btn_NextPage":
				RequestRank(m_Page + 1);
				break;
			case "Button_MyRank":
				// The page the player's rank is on, of the board shown (weekly 1, else 0).
				string friends = (m_RankType == ListItemRanking.RankingType.Friend) ? MonoSingleton<PlayerData>.instance.ConvertFriendIdToString(MonoSingleton<PlayerData>.instance.GetAllFriendList()) : string.Empty;
				// On success the answer is read as MyRankData and its page is requested; on
				// failure nothing changes.
				MonoSingleton<PlayerDataMgr>.instance.GetMyRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID, (MonoSingleton<PlayerData>.instance.m_CurRankingType == RankingTableMgr.RankingRewardType.Weekly) ? 1 : 0, friends, (p, success) =>
				{
					if (success)
						RequestRank(((MyRankData)p).page);
				});
				break;
			case "sp_btn_Reward":
				// The ranking type goes to the server by its enum name, "Total" or "Friend".
				MonoSingleton<PlayerDataMgr>.instance.RankingReward(MonoSingleton<PlayerData>.instance.m_MyTotalRank, MonoSingleton<PlayerData>.instance.CurEpisodeID, m_RankType.ToString(), MonoSingleton<PlayerData>.instance.m_CurRankingType, (p, success) =>
				{
					if (!success)
						return;
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(15533)), (str) => { }, false);
					// Asking for the same page again reloads the reward flag, so ShowRank can hide
					// the button once the reward is collected.
					RequestRank(m_Page);
				});
				break;
		}
	}

	public override void loop()
	{
		base.loop();
		// Recomputed every frame from m_RefreshTime, so the countdown runs without further
		// requests.
		sp_txt_RefreshTime.text = StageQuest.RemainText(m_RefreshTime - DateTime.UtcNow);
	}

	/// <summary>
	/// Asks a page of the board shown, all players' or friends'.
	/// </summary>
	private void RequestRank(int page)
	{
		// The callback keeps the page that was asked for; a failed request leaves m_Page and the
		// rows as they were.
		AbstractPlayerDataStream.OnResult shown = (p, success) =>
		{
			if (!success)
				return;
			m_Page = page;
			ShowRank();
		};

		if (m_RankType == ListItemRanking.RankingType.Total)
			MonoSingleton<PlayerDataMgr>.instance.GetRankingList(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, shown, page);
		else
			MonoSingleton<PlayerDataMgr>.instance.GetFriendRanking(MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.m_CurRankingType, shown, true, page);
	}

	/// <summary>
	/// Redraws the board from what PlayerData holds after the last answer, for whichever tab is
	/// shown.
	/// </summary>
	private void ShowRank()
	{
		PlayerData data = MonoSingleton<PlayerData>.instance;
		List<PlayerData.UserFriend> ranks = (m_RankType == ListItemRanking.RankingType.Total) ? data.GetTotalRankList() : data.GetFriendRankList();
		// Rows are reused: one is created only when the list is shorter than the ranks, and
		// surplus rows are hidden. With 10 rows and 4 ranks, rows 0 to 3 show the ranks and rows 4
		// to 9 are hidden.
		for (int i = 0; i < ranks.Count; i++)
		{
			if (m_RankItemList.GetList().Count <= i)
				m_RankItemList.Add(sp_obj_Holder, "ListItemRanking");
			m_RankItemList.GetList()[i].gameObject.SetActive(true);
			m_RankItemList.GetList()[i].SetRank(ranks[i], m_RankType);
		}
		for (int i = ranks.Count; i < m_RankItemList.GetList().Count; i++)
			m_RankItemList.GetList()[i].gameObject.SetActive(false);

		// The tab markers follow the two choices: daily or else weekly, all players or else
		// friends.
		bool daily = data.m_CurRankingType == RankingTableMgr.RankingRewardType.Daily;
		bool total = m_RankType == ListItemRanking.RankingType.Total;
		sp_obj_DailyOn.SetActive(daily);
		sp_obj_WeeklyOn.SetActive(!daily);
		sp_obj_TotalOn.SetActive(total);
		sp_obj_FriendOn.SetActive(!total);
		sp_txt_Page.text = LocalizationMgr.GetMessage(10607, m_Page, data.totalPageCount);
		// On page 1 of 3 the previous button is disabled; on page 3 of 3 the next button is.
		sp_btn_PrevPage.interactable = m_Page > 1;
		sp_btn_NextPage.interactable = m_Page < data.totalPageCount;
		sp_txt_MyRank.text = LocalizationMgr.GetMessage(10934, data.m_MyTotalRank);
		// Groups thousands, so 1234567 shows as 1,234,567 where the culture uses commas.
		sp_txt_MyScore.text = string.Format("{0:#,##0}", data.m_MyTotalRankScore);
		// Server time plus the board's refresh delay in seconds; a daily delay of 3600 at 12:00
		// gives 13:00.
		m_RefreshTime = data.m_ServerDateTime.AddSeconds(daily ? data.m_RankingRefreshTime_d : data.m_RankingRefreshTime_w);
		sp_txt_Medal.text = string.Format("{0:#,##0}", data.rankingReward);
		// There is one flag for each board: daily or weekly, all players or friends.
		string able = daily ? (total ? data.m_AbleDailyTotalRankReward : data.m_AbleDailyFriendRankReward)
			: (total ? data.m_AbleWeeklyTotalRankReward : data.m_AbleWeeklyFriendRankReward);
		// The reward button shows only while that flag is "N".
		sp_btn_Reward.gameObject.SetActive(able == "N");
	}

	private void LocalInit()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(15530);
		sp_txt_DailyTab.text = LocalizationMgr.GetMessage(15500);
		sp_txt_WeeklyTab.text = LocalizationMgr.GetMessage(15501);
		sp_txt_TotalTab.text = LocalizationMgr.GetMessage(15531);
		sp_txt_FriendTab.text = LocalizationMgr.GetMessage(15510);
		sp_txt_MyRankTitle.text = LocalizationMgr.GetMessage(15532);
		sp_txt_RefreshTitle.text = LocalizationMgr.GetMessage(80003);
		sp_txt_MedalTitle.text = LocalizationMgr.GetMessage(10618);
		sp_txt_Reward.text = LocalizationMgr.GetMessage(10914);
	}
}
