namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyShopItem: the consumables.
    /// </summary>
    public class BuyShopInfo : CommonPacket
    {
        public ConsumableItemInfo[] consumableItemList;
    }
}
