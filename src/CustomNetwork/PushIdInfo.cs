namespace CustomNetwork
{
    /// <summary>
    /// Reply to SetPushID: the id the server stored.
    /// </summary>
    public class PushIdInfo : CommonPacket
    {
        public string pushid;
    }
}
