namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetOlympicList: country ranks, the top player and the seconds to each reset.
    /// </summary>
    public class OlympicInfo : CommonPacket
    {
        public OlympicRank[] rank;
        public OlympicMVP[] mvp;
        public int time_d;
        public int time_w;
    }
}
