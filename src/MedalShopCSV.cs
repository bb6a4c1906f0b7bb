/// <summary>
/// One row of the medal shop sheet: Count of item ItemId for Price medals.
/// </summary>
[System.Serializable]
public class MedalShopCSV
{
    public int MedalShopId;
    public int ItemId;
    public int Count;
    public int Price;
    public string Description;
}
