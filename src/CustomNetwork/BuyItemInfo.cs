namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyConsumableItem: the consumables.
    /// </summary>
    public class BuyItemInfo : CommonPacket
    {
        public ConsumableItemInfo[] consumableitemlist;
    }
}
