namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetRankRewardCheck: the four ranking-reward flags.
    /// </summary>
    public class RankRewardCheack : CommonPacket
    {
        public RankReward rankreward;
    }
}
