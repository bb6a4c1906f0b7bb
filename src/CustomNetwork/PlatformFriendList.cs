namespace CustomNetwork
{
    /// <summary>
    /// The game friends who are platform friends too.
    /// </summary>
    public class PlatformFriendList : CommonPacket
    {
        public FriendInfo[] platformfriendlist;
    }
}
