using System;
using System.Collections;
using System.Collections.Generic;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quest list, a tab of the lobby's bottom bar (or the stage that the guide quest's link
/// switches to): the quests of one tab (daily, weekly, guide, or the running events), each a
/// ListItemQuest row with its progress, rewards and state, as the server last listed them; the
/// daily and weekly tabs count down to their refresh. A row's Go moves to the quest's screen as
/// the guide quest does, and its Get reward takes the reward and shows it.
/// </summary>
public class StageQuest : Stage
{
	public enum TabType
	{
		Daily,
		Weekly,
		Guide,
		Event,
	}

	public delegate void QuestButton(QuestInfo info, QuestEventInfo eventInfo);

	public static QuestButton m_GetReward_Handler;
	public static QuestButton m_MoveQuest_Handler;

	public Text sp_txt_DailyTab { get; set; }
	public Text sp_txt_WeeklyTab { get; set; }
	public Text sp_txt_GuideTab { get; set; }
	public Text sp_txt_EventTab { get; set; }
	public GameObject sp_obj_DailyOn { get; set; }
	public GameObject sp_obj_WeeklyOn { get; set; }
	public GameObject sp_obj_GuideOn { get; set; }
	public GameObject sp_obj_EventOn { get; set; }
	public GameObject sp_obj_RefreshTime { get; set; }
	public Text sp_txt_RefreshTitle { get; set; }
	public Text sp_txt_RefreshTime { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public GameObject sp_obj_Empty { get; set; }
	public Text sp_txt_Empty { get; set; }

	private ListItemManager<ListItemQuest> m_QuestItemList = new ListItemManager<ListItemQuest>();
	private TabType m_TabType = TabType.Daily;
	private DateTime m_DailyRefreshTime;
	private DateTime m_WeeklyRefreshTime;

	public override void init()
	{
		m_GetReward_Handler = GetReward;
		m_MoveQuest_Handler = MoveQuest;
		LocalInit();
	}

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		StageLobby.instance.BottomLobbyIcon(this.name, true);
		StageLobby.m_CloseLobbyPopup = closePopup;
		RequestQuest();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	/// <summary>
	/// As a stage, the list is asked again each time it shows, a popup over it closed included.
	/// </summary>
	public override void OnStageActivated()
	{
		RequestQuest();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				StageLobby.m_CloseLobbyPopup = null;
				Leave();
				break;
			case "Button_DailyTab":
				SetTab(TabType.Daily);
				break;
			case "Button_WeeklyTab":
				SetTab(TabType.Weekly);
				break;
			case "Button_GuideTab":
				SetTab(TabType.Guide);
				break;
			case "Button_EventTab":
				SetTab(TabType.Event);
				break;
		}
	}

	public override void closePopup()
	{
		base.closePopup();
		MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
		if (PopupCallback != null)
			PopupCallback("No");
		StageLobby.instance.BottomLobbyIcon(this.name, false);
	}

	public override void loop()
	{
		base.loop();
		if (m_TabType == TabType.Daily || m_TabType == TabType.Weekly)
			sp_txt_RefreshTime.text = RemainText(((m_TabType == TabType.Daily) ? m_DailyRefreshTime : m_WeeklyRefreshTime) - DateTime.UtcNow);
	}

	/// <summary>
	/// The time left as its coarsest units: seconds under a minute, hours and minutes under a day,
	/// else days and hours.
	/// </summary>
	public static string RemainText(TimeSpan remain)
	{
		if (remain.TotalMinutes < 1)
			return LocalizationMgr.GetMessage(10610, Math.Max(remain.Seconds, 0));
		if (remain.TotalDays < 1)
			return LocalizationMgr.GetMessage(10609, remain.Hours, remain.Minutes);
		return LocalizationMgr.GetMessage(10608, remain.Days, remain.Hours);
	}

	/// <summary>
	/// Leaves to the lobby: as a stage by switching to it, as a tab by closing.
	/// </summary>
	private void Leave()
	{
		if (MonoSingleton<StageMgr>.instance.CurStageName == this.name)
			MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");
		else
			closePopup();
	}

	private void RequestQuest()
	{
		MonoSingleton<PlayerDataMgr>.instance.GetQuestList((p, success) =>
		{
			if (!success)
				return;
			m_DailyRefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_QuestDailyRefreshTime);
			m_WeeklyRefreshTime = MonoSingleton<PlayerData>.instance.m_ServerDateTime.AddSeconds(MonoSingleton<PlayerData>.instance.m_QuestWeeklyRefreshTime);
			SetTab(m_TabType);
		});
	}

	/// <summary>
	/// Shows a tab's quests: the sheet's quests of its type with the player's progress on them,
	/// or each running event's quest.
	/// </summary>
	private void SetTab(TabType tab)
	{
		m_TabType = tab;
		List<QuestInfo> quests = new List<QuestInfo>();
		List<QuestEventInfo> events = new List<QuestEventInfo>();
		List<PlayerData.UserQuest> userQuests = new List<PlayerData.UserQuest>();
		if (tab == TabType.Event)
		{
			foreach (QuestEventInfo info in MonoSingleton<PlayerData>.instance.GetEventQuestList().Values)
			{
				QuestInfo quest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.QuestId);
				if (quest == null)
					continue;
				quests.Add(quest);
				events.Add(info);
				userQuests.Add(MonoSingleton<PlayerData>.instance.GetQuestData(info.QuestId));
			}
		}
		else
		{
			List<PlayerData.UserQuest> progress = MonoSingleton<PlayerData>.instance.GetUserQuestListByType((PlayerData.QuestType)Enum.Parse(typeof(PlayerData.QuestType), tab.ToString()));
			foreach (QuestInfo quest in MonoSingleton<QuestTableMgr>.instance.GetQuestListByType((QuestTableMgr.Quest_Type)Enum.Parse(typeof(QuestTableMgr.Quest_Type), tab.ToString())))
			{
				quests.Add(quest);
				events.Add(null);
				userQuests.Add(progress.Find(item => item.QuestId == quest.Id));
			}
		}

		for (int i = 0; i < quests.Count; i++)
		{
			if (m_QuestItemList.GetList().Count <= i)
				m_QuestItemList.Add(sp_obj_Holder, "ListItemQuest");
			m_QuestItemList.GetList()[i].gameObject.SetActive(true);
			m_QuestItemList.GetList()[i].SetQuest(quests[i], userQuests[i], events[i]);
		}
		for (int i = quests.Count; i < m_QuestItemList.GetList().Count; i++)
			m_QuestItemList.GetList()[i].gameObject.SetActive(false);

		sp_obj_Empty.SetActive(quests.Count == 0);
		sp_obj_DailyOn.SetActive(tab == TabType.Daily);
		sp_obj_WeeklyOn.SetActive(tab == TabType.Weekly);
		sp_obj_GuideOn.SetActive(tab == TabType.Guide);
		sp_obj_EventOn.SetActive(tab == TabType.Event);
		sp_obj_RefreshTime.SetActive(tab == TabType.Daily || tab == TabType.Weekly);
	}

	/// <summary>
	/// Takes a done quest's reward (an event's by its UID), asks the list again and shows what was
	/// given.
	/// </summary>
	private void GetReward(QuestInfo info, QuestEventInfo eventInfo)
	{
		AbstractPlayerDataStream.OnResult shown = (p, success) =>
		{
			if (!success)
				return;
			GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", info.Type.ToString(), info.Id);
			RequestQuest();
			MonoSingleton<StageMgr>.instance.OpenPopup("StageQuestGetReward", UTIL.Hash("QuestInfo", info), (str) => { }, false);
		};

		if (eventInfo != null)
			MonoSingleton<PlayerDataMgr>.instance.CompleteEventQuest(eventInfo.UID.ToString(), shown);
		else
			MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(info.Type.ToString(), info.Id, shown);
	}

	/// <summary>
	/// Moves to the quest's screen, leaving this one. An Event quest that links no screen is done
	/// by visiting its event's page, which is then told to the server.
	/// </summary>
	private void MoveQuest(QuestInfo info, QuestEventInfo eventInfo)
	{
		if (eventInfo != null && string.IsNullOrEmpty(info.LinkedPopup_LobbyIcon))
		{
			Application.OpenURL(eventInfo.LinkURL);
			UserBehavior behavior = new UserBehavior(info.Postcondition.Type, info.Id, info.Postcondition.Id, info.Postcondition.Value);
			behavior.m_eventUID = eventInfo.UID;
			MonoSingleton<PlayerDataMgr>.instance.UpdateEventQuest(new List<UserBehavior> { behavior }, (p, success) =>
			{
				if (success)
					RequestQuest();
			});
			return;
		}

		StageLobby.m_CloseLobbyPopup = null;
		Leave();
		StageGuideQuest.OpenLinkedPopup(info);
	}

	private void LocalInit()
	{
		sp_txt_DailyTab.text = LocalizationMgr.GetMessage(15500);
		sp_txt_WeeklyTab.text = LocalizationMgr.GetMessage(15501);
		sp_txt_GuideTab.text = LocalizationMgr.GetMessage(15502);
		sp_txt_EventTab.text = LocalizationMgr.GetMessage(15503);
		sp_txt_RefreshTitle.text = LocalizationMgr.GetMessage(80003);
		sp_txt_Empty.text = LocalizationMgr.GetMessage(15504);
	}
}
