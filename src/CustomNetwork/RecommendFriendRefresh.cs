namespace CustomNetwork
{
    /// <summary>
    /// A fresh set of recommended friends.
    /// </summary>
    public class RecommendFriendRefresh : CommonPacket
    {
        public FriendInfo[] recommendfriends;
    }
}
