namespace CustomNetwork
{
    /// <summary>
    /// The reward of a previous ranking: which flag it answers (tw, fw, td or fd), the rank reached
    /// and the items given.
    /// </summary>
    public class PrevRankingReward
    {
        public string t;
        public int r;
        public RewardInfo[] reward;
    }
}
