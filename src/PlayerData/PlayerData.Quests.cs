using System;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;
using CustomNetwork;

public partial class PlayerData
{
    #region Quests
    List<UserQuest> m_UserQuestList = new List<UserQuest>();
    List<int> m_TodayDailyQuestIds = new List<int>();
    /// <summary>
    /// The running quest events, by their event UID.
    /// </summary>
    Dictionary<long, QuestEventInfo> m_EventQuestList = new Dictionary<long, QuestEventInfo>();

    public UserQuest GetQuestData(int questId)
    {
        return m_UserQuestList.Find(item => item.QuestId == questId);
    }

    /// <summary>
    /// The quests whose table type bears the given name.
    /// </summary>
    public List<UserQuest> GetUserQuestListByType(QuestType type)
    {
        return m_UserQuestList.FindAll(item =>
        {
            QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(item.QuestId);
            return info != null && info.Type.ToString() == type.ToString();
        });
    }

    /// <summary>
    /// Quests from a reply replace the ones with the same id, or are added.
    /// </summary>
    public void AddQuest(Questinfo[] quests)
    {
        if (quests == null)
            return;
        foreach (Questinfo info in quests)
        {
            int index = m_UserQuestList.FindIndex(item => item.QuestId == info.q);
            if (index >= 0)
                m_UserQuestList[index] = new UserQuest(info);
            else
                m_UserQuestList.Add(new UserQuest(info));
        }
    }

    /// <summary>
    /// The progress on event quests is kept with the other quests.
    /// </summary>
    public void AddQuestEvents(Questinfo[] quests)
    {
        AddQuest(quests);
    }

    public void AddQuestEventInfos(QuestEventInfo[] infos)
    {
        m_EventQuestList.Clear();
        if (infos == null)
            return;
        foreach (QuestEventInfo info in infos)
        {
            m_EventQuestList[info.UID] = info;
        }
    }

    public Dictionary<long, QuestEventInfo> GetEventQuestList()
    {
        return m_EventQuestList;
    }

    /// <summary>
    /// The table row of the first running event quest of the given type, or null.
    /// </summary>
    public QuestInfo GetEventQuestInfo(QuestTableMgr.Quest_Type type)
    {
        foreach (QuestEventInfo info in m_EventQuestList.Values)
        {
            QuestInfo quest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.QuestId);
            if (quest != null && quest.Type == type)
                return quest;
        }
        return null;
    }

    public void SetTodayDailyQuest(List<int> questIds)
    {
        m_TodayDailyQuestIds = questIds;
    }

    /// <summary>
    /// A quest is cleared once its reward was claimed.
    /// </summary>
    public bool IsClearQuest(int questId)
    {
        UserQuest quest = GetQuestData(questId);
        return quest != null && quest.IsTakeReward == 1;
    }

    /// <summary>
    /// A quest can be completed when its progress reached the table's target and the reward was
    /// not claimed yet.
    /// </summary>
    public bool IsCompleteAbleQuest(int questId)
    {
        UserQuest quest = GetQuestData(questId);
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        if (quest == null || info == null || quest.IsTakeReward == 1)
            return false;
        return quest.Value >= info.Postcondition.Value;
    }

    /// <summary>
    /// A quest opens with its episode, that is once the episode before it is cleared. A quest of
    /// no episode or of the first one is always open.
    /// </summary>
    public bool CheckOpenLimit(int questId)
    {
        QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
        return info != null && (info.EpisodeId <= 1 || IsClearMap(info.EpisodeId - 1));
    }

    /// <summary>
    /// Whether a behaviour still counts toward its quest: the quest must be open and its reward
    /// not claimed. A quest the player has no progress on yet counts.
    /// </summary>
    public bool CheckUpdateQuest(UserBehavior behavior, int itemId, long number, bool isOutGame, string eventUID)
    {
        if (!CheckOpenLimit(behavior.m_QuestId))
            return false;
        UserQuest quest = GetQuestData(behavior.m_QuestId);
        return quest == null || quest.IsTakeReward == 0;
    }

    /// <summary>
    /// The server pays the invite reward by mail, so the lobby is told to look at the mailbox.
    /// </summary>
    public void ObnenixQuestReward()
    {
        IsMailRequest = true;
    }
    #endregion

    #region Attendance
    public int m_AttendanceId;
    public int m_AttendanceReceiveRewardCount;
    public int m_NewbieAttendanceReceiveRewardCount;
    #endregion

    #region Episode records
    Dictionary<int, EpisodeBestScore> m_EpisodeBestScores = new Dictionary<int, EpisodeBestScore>();

    EpisodeBestScore GetEpisodeRecord(int episodeId)
    {
        EpisodeBestScore record;
        if (!m_EpisodeBestScores.TryGetValue(episodeId, out record))
        {
            record = new EpisodeBestScore();
            m_EpisodeBestScores[episodeId] = record;
        }
        return record;
    }

    public void SyncToEpisodeBestScore(EpisodeBestScoreInfo info)
    {
        if (info == null)
            return;
        EpisodeBestScore record = GetEpisodeRecord(info.e);
        record.BestScore = info.s;
        record.AccumulatedScore = info.a;
    }

    public void SyncToEpisodeBestScore(EpisodeBestScoreInfo[] infos)
    {
        if (infos == null)
            return;
        foreach (EpisodeBestScoreInfo info in infos)
        {
            SyncToEpisodeBestScore(info);
        }
    }

    public void SyncToEpisodeDistance(EpisodeBestScoreInfo[] infos)
    {
        if (infos == null)
            return;
        foreach (EpisodeBestScoreInfo info in infos)
        {
            SetMyEpisodeDistance(info.e, info.d, info.d);
        }
    }

    /// <summary>
    /// The episode's best score as text, or "-" when it was never played.
    /// </summary>
    public string GetMyEpisodeBestScore(int episodeId)
    {
        EpisodeBestScore record;
        if (!m_EpisodeBestScores.TryGetValue(episodeId, out record) || record.BestScore <= 0)
            return "-";
        return record.BestScore.ToString();
    }

    public long GetMyEpisode_BestScore(int episodeId)
    {
        EpisodeBestScore record;
        return m_EpisodeBestScores.TryGetValue(episodeId, out record) ? record.BestScore : 0;
    }

    public int GetMyEpisodeAccumulatedScore(int episodeId)
    {
        EpisodeBestScore record;
        return m_EpisodeBestScores.TryGetValue(episodeId, out record) ? record.AccumulatedScore : 0;
    }

    /// <summary>
    /// The milestones reached on the episode, or null when it was never played.
    /// </summary>
    public EpisodeBestScore GetMyEpisodeDistance(int episodeId)
    {
        EpisodeBestScore record;
        return m_EpisodeBestScores.TryGetValue(episodeId, out record) ? record : null;
    }

    public void SetMyEpisodeDistance(int episodeId, int longestDistance, int lastDistance)
    {
        EpisodeBestScore record = GetEpisodeRecord(episodeId);
        record.LongestDistance = longestDistance;
        record.LastDistance = lastDistance;
    }
    #endregion
}
