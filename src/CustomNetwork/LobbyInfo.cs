namespace CustomNetwork
{
    /// <summary>
    /// Reply to EnterLobby: notices, free draws, level, badges, finished buddies, membership and
    /// the first Olympic entries.
    /// </summary>
    public class LobbyInfo : CommonPacket
    {
        public ImageNotice[] imagenotice;
        public GachaData[] freegachalist;
        public int playerexp;
        public int playerlevel;
        public bool friendRequest;
        public bool mailRequest;
        public int rankingreward;
        public Buddyinfo[] buddyList;
        public int refreshtime;
        public MembershipInfo membership;
        public OlympicRank[] olympic_d;
    }
}
