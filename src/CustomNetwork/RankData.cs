namespace CustomNetwork
{
    /// <summary>
    /// A page of a ranking, the player's own rank, reward flags and refresh times.
    /// </summary>
    public class RankData : CommonPacket
    {
        public FriendInfo[] ranklist;
        public MyRankData my_rank;
        public int totalpagecount;
        public RankReward[] rankreward;
        public int refreshtime_d;
        public int refreshtime_w;
        public FriendInfo[] before_rankData;
    }
}
