/// <summary>
/// One offer of the coin-priced shop.
/// </summary>
public class ShopInfo
{
    public int ShopId;
    public ShopTableMgr.ShopType Type;
    public int ItemId;
    public int Count;
    /// <summary>
    /// Names the item type in which Price is counted.
    /// </summary>
    public ItemTableMgr.ItemInfo_ItemType PriceType;
    public int Price;
    public string Icon;

    public ShopInfo(ShopCSV csvinfo)
    {
        ShopId = csvinfo.ShopId;
        // Type and PriceType are parsed with None as the fallback, so a row whose text names no
        // known member is still built.
        Type = ItemTableMgr.ParseEnum(csvinfo.Type, ShopTableMgr.ShopType.None);
        ItemId = csvinfo.ItemId;
        Count = csvinfo.Count;
        PriceType = ItemTableMgr.ParseEnum(csvinfo.PriceType, ItemTableMgr.ItemInfo_ItemType.None);
        Price = csvinfo.Price;
        Icon = csvinfo.Icon;
    }
}
