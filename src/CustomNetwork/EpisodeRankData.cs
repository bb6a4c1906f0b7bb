namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetViewEpisodeRank: the top ranks of an episode and the player's own.
    /// </summary>
    public class EpisodeRankData : CommonPacket
    {
        public FriendInfo[] ranklist;
        public MyRankData my_rank;
        public int refreshtime_d;
    }
}
