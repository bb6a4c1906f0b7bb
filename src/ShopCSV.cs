/// <summary>
/// One row of the shop sheet: Count of item ItemId for Price of the PriceType currency.
/// </summary>
[System.Serializable]
public class ShopCSV
{
    public int ShopId;
    public string Type;
    public int ItemId;
    public int Count;
    public string PriceType;
    public int Price;
    public string Icon;
}
