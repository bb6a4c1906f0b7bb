namespace CustomNetwork
{
    /// <summary>
    /// The medal shop's items on offer.
    /// </summary>
    public class MedalShopItemData : CommonPacket
    {
        public MedalShopItem[] medalshoplist;
    }
}
