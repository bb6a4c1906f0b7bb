namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetMyRankingRewardAll: the previous rankings' rewards.
    /// </summary>
    public class RankingRewardAllData : CommonPacket
    {
        public PrevRankingReward[] rewardlist;
    }
}
