namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetMyEpisodeBestScore.
    /// </summary>
    public class EpisodeBestScore : CommonPacket
    {
        public EpisodeBestScoreInfo[] myepisodebestscore;
    }
}
