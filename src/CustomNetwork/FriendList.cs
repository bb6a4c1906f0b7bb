namespace CustomNetwork
{
    /// <summary>
    /// Game friends, platform friends and invites.
    /// </summary>
    public class FriendList : CommonPacket
    {
        public FriendInfo[] friendlist;
        public string[] allinvitefriends;
        public FriendInfo[] platformfriendlist;
        public int totalfbcount;
        public int socialofday;
    }
}
