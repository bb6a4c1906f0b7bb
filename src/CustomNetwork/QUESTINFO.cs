namespace CustomNetwork
{
    /// <summary>
    /// Quest progress lists, refresh times, and the exp, level and reward of a claimed quest.
    /// </summary>
    public class QUESTINFO : CommonPacket
    {
        public Questinfo[] normallist;
        public Questinfo[] dailyllist;
        public Questinfo[] weeklyllist;
        public Questinfo[] eventquestlist;
        public int complaterefresh;
        public string dailyquestids;
        public int refreshtime_d;
        public int refreshtime_w;
        public int playerexp;
        public int playerlevel;
        public int changeRewardItem;
        public int RewardItemCount;
    }
}
