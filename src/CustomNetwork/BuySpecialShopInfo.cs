namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuySpecialShopItem: each kind of thing bought, absent when none.
    /// </summary>
    public class BuySpecialShopInfo : CommonPacket
    {
        public ServerItemInfo[] characterlist;
        public ServerItemInfo[] treasurelist;
        public MaterialInfo[] materiallist;
        public ConsumableItemInfo[] consumableItemList;
        public Buddyinfo[] buddy_info;
    }
}
