namespace CustomNetwork
{
    /// <summary>
    /// A list of owned characters or treasures, with the relay line-up.
    /// </summary>
    public class ITEMLIST : CommonPacket
    {
        public ServerItemInfo[] list;
        public string RelayCharacterId;
    }
}
