/// <summary>
/// One row of the in-app purchase sheet; Items_Json holds the bundled items as
/// {"Items":[[item id, count, gacha flag]]}, and BundleIdentifier the app the product is sold in.
/// </summary>
[System.Serializable]
public class InAppPurchaseCSV
{
    public int Id;
    public string Name;
    public string Type;
    public string BundleIdentifier;
    public string AOSProductId;
    public string iOSProductId;
    public string CultureLandProductId;
    public int PriceKr;
    public float PriceUs;
    public string Items_Json;
    public int FirstPurchaseBonus;
    public int FirstPurchaseBonusValue;
    public string Icon;
    public string Description;
}
