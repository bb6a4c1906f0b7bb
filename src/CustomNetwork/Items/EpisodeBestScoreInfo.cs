namespace CustomNetwork
{
    /// <summary>
    /// The best score, distance and accumulated score of an episode.
    /// </summary>
    public class EpisodeBestScoreInfo
    {
        public int e;
        public long s;
        public int d;
        public int a;
    }
}
