namespace CustomNetwork
{
    /// <summary>
    /// Reply to a character purchase or upgrade: the characters, the relay line-up and the
    /// materials spent.
    /// </summary>
    public class CharacterDataInfo : CommonPacket
    {
        public ServerItemInfo[] list;
        public string RelayCharacterId;
        public MaterialInfo[] materiallist;
    }
}
