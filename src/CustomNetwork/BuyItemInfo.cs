namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyConsumableItem: the consumables, and the random booster's effect for the next
    /// run.
    /// </summary>
    public class BuyItemInfo : CommonPacket
    {
        public ConsumableItemInfo[] consumableitemlist;
        public int randombooster;
    }
}
