namespace CustomNetwork
{
    /// <summary>
    /// Reply to UseCharacterExpItem: the characters and the consumables left.
    /// </summary>
    public class UseCharacterExpItemInfo : CommonPacket
    {
        public ServerItemInfo[] list;
        public ConsumableItemInfo[] consumableItemList;
    }
}
