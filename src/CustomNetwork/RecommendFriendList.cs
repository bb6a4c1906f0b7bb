namespace CustomNetwork
{
    /// <summary>
    /// Recommended friends and the requests waiting for an answer.
    /// </summary>
    public class RecommendFriendList : CommonPacket
    {
        public FriendInfo[] recommendfriends;
        public FriendInfo[] waitingfriends;
    }
}
