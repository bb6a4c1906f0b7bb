namespace CustomNetwork
{
    /// <summary>
    /// Reply to AdStart: the uid of the ad view, sent back with AdEnd.
    /// </summary>
    public class AdInfo : CommonPacket
    {
        public int uid;
    }
}
