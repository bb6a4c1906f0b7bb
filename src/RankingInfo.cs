/*
 * Builds one reward tier from a ranking sheet row. Type texts are parsed with None as the
 * fallback, and each "Items" entry of Reward_Json becomes a RankingRewawrdInfo.
 */
using System.Collections.Generic;

/// <summary>
/// The rewards of rank MinValue of one ranking and period.
/// </summary>
public class RankingInfo
{
    public RankingTableMgr.RankingType Type;
    public RankingTableMgr.RankingRewardType RewardType;
    public int MinValue;
    public List<RankingRewawrdInfo> ListRankingReward = new List<RankingRewawrdInfo>();

    public RankingInfo(RankingCSV csvinfo)
    {
        Type = ItemTableMgr.ParseEnum(csvinfo.Type, RankingTableMgr.RankingType.None);
        RewardType = ItemTableMgr.ParseEnum(csvinfo.RewardType, RankingTableMgr.RankingRewardType.None);
        MinValue = csvinfo.MinValue;
        // A null Reward_Json leaves the reward list empty instead of failing.
        if (csvinfo.Reward_Json != null)
        {
            foreach (var reward in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.Reward_Json))
            {
                ListRankingReward.Add(new RankingRewawrdInfo(reward));
            }
        }
    }
}
