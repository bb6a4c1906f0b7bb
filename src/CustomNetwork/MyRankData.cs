namespace CustomNetwork
{
    /// <summary>
    /// The player's rank (as text) and score in a ranking, and the page it is on.
    /// </summary>
    public class MyRankData : CommonPacket
    {
        public string rank;
        public long score;
        public int page;
    }
}
