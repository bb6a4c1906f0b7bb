namespace CustomNetwork
{
    /// <summary>
    /// Reply to InGameRevival: r is 1 when the revive was granted.
    /// </summary>
    public class InGameRevivalPacket : CommonPacket
    {
        public int r;
    }
}
