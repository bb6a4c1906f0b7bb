/// <summary>
/// One row of the special shop sheet; Items_Json holds the items sold, as
/// {"Items":[[item id, number, gacha flag]]}.
/// </summary>
[System.Serializable]
public class SpecialShopCSV
{
    public int SpecialShopId;
    public string Type;
    public string Name;
    public string Description;
    public string Icon;
    public string PriceType;
    public int Price;
    public string Items_Json;
}
