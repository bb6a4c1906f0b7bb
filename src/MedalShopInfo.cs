/// <summary>
/// One offer of the medal shop. PriceApplyEventFactor is the price asked, with no event running
/// the sheet's Price.
/// </summary>
public class MedalShopInfo
{
    public int MedalShopId;
    public int ItemId;
    public int Count;
    public int Price;
    public int PriceApplyEventFactor;
    public string Description;

    public MedalShopInfo(MedalShopCSV csvinfo)
    {
        MedalShopId = csvinfo.MedalShopId;
        ItemId = csvinfo.ItemId;
        Count = csvinfo.Count;
        Price = csvinfo.Price;
        PriceApplyEventFactor = csvinfo.Price;
        Description = csvinfo.Description;
    }
}
