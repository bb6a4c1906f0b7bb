/// <summary>
/// One offer of the medal shop. PriceApplyEventFactor is the price asked, with no event running
/// the sheet's Price.
/// </summary>
public class MedalShopInfo
{
    public int ItemId;
    public int PriceApplyEventFactor;
    public string Description;

    public MedalShopInfo(MedalShopCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        PriceApplyEventFactor = csvinfo.Price;
        Description = csvinfo.Description;
    }
}
