namespace CustomNetwork
{
    /// <summary>
    /// Ranking reward flags, "N" while unclaimed: weekly and daily, total and friend.
    /// </summary>
    public class RankReward
    {
        public string tw;
        public string fw;
        public string td;
        public string fd;
    }
}
