/// <summary>
/// One gacha (a draw).
/// </summary>
public class GachaInfo
{
    /// <summary>
    /// Copies one gacha sheet row into typed fields, parsing the price type into an item type and
    /// the shop flag from an integer.
    /// </summary>
    public int GachaId;
    public string Name;
    public string Description;
    public string Icon;
    public ItemTableMgr.ItemInfo_ItemType PriceType;
    public int Price;
    public int FreeCoolTime;
    public bool ShowInShop;

    public GachaInfo(GachaCSV csvinfo)
    {
        GachaId = csvinfo.GachaId;
        Name = csvinfo.Name;
        Description = csvinfo.Description;
        Icon = csvinfo.Icon;
        // ParseEnum is given None as its fallback value.
        PriceType = ItemTableMgr.ParseEnum(csvinfo.PriceType, ItemTableMgr.ItemInfo_ItemType.None);
        Price = csvinfo.Price;
        FreeCoolTime = csvinfo.FreeCoolTime;
        // Only exactly 1 shows the gacha in the shop; 0, 2 or any other value hide it.
        ShowInShop = csvinfo.ShowInShop == 1;
    }
}
