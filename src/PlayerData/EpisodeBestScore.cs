using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// The player's records on one episode: best and accumulated score, and the farthest and the
    /// last milestone reached.
    /// </summary>
    public class EpisodeBestScore
    {
        public long BestScore;
        public int AccumulatedScore;
        public int LongestDistance;
        public int LastDistance;
    }
}
