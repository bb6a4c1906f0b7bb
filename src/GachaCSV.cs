/// <summary>
/// One row of the gacha sheet. ShowInShop 1 lists the gacha in the shop; FreeCoolTime, in seconds,
/// is how often it may be drawn free (0 never).
/// </summary>
[System.Serializable]
public class GachaCSV
{
    public int GachaId;
    public string Name;
    public string Description;
    public string Icon;
    public string PriceType;
    public int Price;
    public int FreeCoolTime;
    public int ShowInShop;
}
