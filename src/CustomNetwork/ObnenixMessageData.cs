namespace CustomNetwork
{
    /// <summary>
    /// Reply to SendObneNixGameMessage: messages sent today and the medals held.
    /// </summary>
    public class ObnenixMessageData : CommonPacket
    {
        public int totalsendcount;
        public int rankingreward;
    }
}
