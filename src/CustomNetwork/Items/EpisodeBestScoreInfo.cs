namespace CustomNetwork
{
    /// <summary>
    /// The best score and distance of an episode.
    /// </summary>
    public class EpisodeBestScoreInfo
    {
        public int e;
        public long s;
        public int d;
        public int a;
    }
}
