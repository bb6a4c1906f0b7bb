/// <summary>
/// One step of extending an inventory (Type names an ExtendInvenTableMgr.Extend_Type): from
/// LevelLimit on it costs CoinPrices coins, below it CashPrices cash.
/// </summary>
[System.Serializable]
public class ExtendInvenInfo
{
    public string Type;
    public int Step;
    public int LevelLimit;
    public int CoinPrices;
    public int CashPrices;
}
