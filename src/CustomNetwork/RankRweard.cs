namespace CustomNetwork
{
    /// <summary>
    /// Reply to RankingReward: the medals now held.
    /// </summary>
    public class RankRweard : CommonPacket
    {
        public int rankingreward;
    }
}
