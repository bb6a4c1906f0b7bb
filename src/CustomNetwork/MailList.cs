namespace CustomNetwork
{
    /// <summary>
    /// Mail lists, and what a claimed mail gave.
    /// </summary>
    public class MailList : CommonPacket
    {
        public MailInfo[] maillist;
        public MailInfo[] gachamaillist;
        public int socialofday;
        public MaterialInfo[] materiallist;
        public int playerexp;
        public int playerlevel;
        public GetItemInfo getitemlist;
    }
}
