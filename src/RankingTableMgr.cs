/*
 * Keeps every ranking reward row as a RankingInfo in a list that the LoadDataMgr callback in
 * LoadData fills. It filters that list by ranking and period on request; its other ILoadData hooks
 * do nothing.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The rankings' rewards by rank.
/// </summary>
public class RankingTableMgr : MonoSingleton<RankingTableMgr>, ILoadData
{
    private List<RankingInfo> m_RankingList = new List<RankingInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Ranking, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<RankingCSV>(DataGID.GameDataGID.Ranking, delegate (RankingCSV[] infos)
        {
            // Rebuilding into a new list means a reload replaces all rows instead of adding to the
            // previous load.
            m_RankingList = new List<RankingInfo>();
            foreach (RankingCSV kv in infos)
            {
                m_RankingList.Add(new RankingInfo(kv));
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

    public List<RankingInfo> GetRankingInfoByType(RankingType type, RankingRewardType rewardType)
    {
        // Returns the matching tiers in sheet order, in a new list on each call, or an empty list
        // when none match.
        return m_RankingList.FindAll(info => info.Type == type && info.RewardType == rewardType);
    }

    public enum RankingType
    {
        None = 0,
        Olympic,
        OlympicMVP,
    }

    public enum RankingRewardType
    {
        None = 0,
        Daily,
        Weekly,
    }
}
