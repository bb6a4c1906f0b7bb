namespace CustomNetwork
{
    /// <summary>
    /// The reward of a previous ranking: the items given.
    /// </summary>
    public class PrevRankingReward
    {
        public RewardInfo[] reward;
    }
}
