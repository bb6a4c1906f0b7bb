namespace CustomNetwork
{
    /// <summary>
    /// Reply to UserSecession.
    /// </summary>
    public class PlayerDelayQueue : CommonPacket
    {
    }
}
