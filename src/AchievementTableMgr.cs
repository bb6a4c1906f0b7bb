using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The platform achievements. An achievement whose type is a quest id moves one step on each
/// time that quest is reached; its progress is kept in PlayerPrefs and reported to the platform.
/// </summary>
public class AchievementTableMgr : MonoSingleton<AchievementTableMgr>, ILoadData
{
    private List<AchievementInfo> m_AchievementList = new List<AchievementInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Achievement, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<AchievementCSV>(DataGID.GameDataGID.Achievement, delegate (AchievementCSV[] infos)
        {
            m_AchievementList = new List<AchievementInfo>();
            foreach (AchievementCSV kv in infos)
            {
                m_AchievementList.Add(new AchievementInfo(kv));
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

    public void UpdateAchieveProgress(int questId)
    {
        foreach (AchievementInfo info in m_AchievementList.FindAll(item => item.Type == questId.ToString()))
        {
            PlayerPrefs.SetInt("Achievement_" + info.Id, PlayerPrefs.GetInt("Achievement_" + info.Id, 0) + 1);
            ReportProgress(info);
        }
    }

    /// <summary>
    /// Reports again each achievement whose goal is reached, so that one whose report failed
    /// completes.
    /// </summary>
    public void CheckAchieveMentComplete()
    {
        foreach (AchievementInfo info in m_AchievementList)
        {
            if (PlayerPrefs.GetInt("Achievement_" + info.Id, 0) >= info.Step)
            {
                ReportProgress(info);
            }
        }
    }

    void ReportProgress(AchievementInfo info)
    {
        double percent = System.Math.Min(100.0, PlayerPrefs.GetInt("Achievement_" + info.Id, 0) * 100.0 / info.Step);
        Social.ReportProgress(info.AchievementId, percent, success => { });
    }
}
