namespace CustomNetwork
{
    /// <summary>
    /// Reply to SetNickName: the stored name and how often it was changed.
    /// </summary>
    public class ChangeNickNameData : CommonPacket
    {
        public string nickname;
        public int numchangenickname;
    }
}
