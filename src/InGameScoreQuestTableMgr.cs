/*
 * Loads the InGameScoreQuest sheet through LoadDataMgr and wraps each row in an
 * IngameScoreQuestInfo. The whole list is then handed out as is.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The score quests of a run: goals whose reaching adds score, by level within each type.
/// </summary>
public class InGameScoreQuestTableMgr : MonoSingleton<InGameScoreQuestTableMgr>, ILoadData
{
    private List<IngameScoreQuestInfo> m_IngameScoreQuestList = new List<IngameScoreQuestInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InGameScoreQuest, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<IngameScoreQuestCSV>(DataGID.GameDataGID.InGameScoreQuest, delegate (IngameScoreQuestCSV[] infos)
        {
            // A new list on each load, so a reload replaces the entries instead of appending to
            // them.
            m_IngameScoreQuestList = new List<IngameScoreQuestInfo>();
            foreach (IngameScoreQuestCSV kv in infos)
            {
                m_IngameScoreQuestList.Add(new IngameScoreQuestInfo(kv));
            }
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    public List<IngameScoreQuestInfo> GetIngameScoreQuestInfo()
    {
        // The stored list itself, not a copy, so a caller that changes it changes the table for
        // everyone.
        return m_IngameScoreQuestList;
    }

    /// <summary>
    /// None is 0 and the others count up from it, so CourseComplete is 1 and SurviveCharacter is 6.
    /// </summary>
    public enum QuestType
    {
        None = 0,
        CourseComplete,
        GetFood,
        GetWing,
        NumberOfCollision,
        StepJump,
        SurviveCharacter,
    }
}
