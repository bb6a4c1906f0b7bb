namespace CustomNetwork
{
    /// <summary>
    /// Reply to SetReceiveObneNixMsg: 1 when messages are received.
    /// </summary>
    public class ToReceiveObneNixMagInfo : CommonPacket
    {
        public int allowtoreceivekakaomsg;
    }
}
