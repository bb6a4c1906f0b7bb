namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyPurchaseItem: the next payload, first-purchase flags and what was given.
    /// </summary>
    public class IAPInfo : CommonPacket
    {
        public string iappayload;
        public MarketOrder[] marketorder;
        public GetItemInfo getitems;
    }
}
