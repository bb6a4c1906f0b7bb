/// <summary>
/// One row of the medal shop sheet: item ItemId for Price medals (the sheet's Count, how many
/// the server gives, is not read here).
/// </summary>
[System.Serializable]
public class MedalShopCSV
{
    public int MedalShopId;
    public int ItemId;
    public int Price;
    public string Description;
}
