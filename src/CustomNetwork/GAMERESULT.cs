namespace CustomNetwork
{
    /// <summary>
    /// Reply to GameResult: level, exp, items, best score, friend ranks and the random boxes won.
    /// </summary>
    public class GAMERESULT : CommonPacket
    {
        public int playerlevel;
        public int playerexp;
        public int randombooster;
        public ConsumableItemInfo[] consumableItemList;
        public ServerItemInfo[] treasurelist;
        public MaterialInfo[] materiallist;
        public EpisodeBestScoreInfo[] myepisodebestscore;
        public FriendInfo[] platformfriendranklist;
        public GetItemInfo[] getrewardrandomboxs;
        public int hackUser;
    }
}
