/// <summary>
/// The values of an ability given by one item (itemid, and UID for the player's copy of it):
/// Value2 is the amount, in hundredths of a percent when UseAblePercent is 1; Value1 the chance in
/// percent that a triggered ability runs; the times are in seconds.
/// </summary>
public class ItemAbilityValueInfo
{
    public int itemid;
    public long UID;
    public int Value1;
    public int Value2;
    public int UseAblePercent;
    public int AbilityMaxTime;
    public int AvailableNumber;
    public int MinCoolTime;
    public int MaxCoolTime;

    public ItemAbilityValueInfo(ItemAbilityCSV csvinfo)
    {
        itemid = csvinfo.ItemId;
        Value1 = csvinfo.Value1;
        Value2 = csvinfo.Value2;
        UseAblePercent = csvinfo.UseAblePercent;
        AbilityMaxTime = csvinfo.AbilityMaxTime;
        AvailableNumber = csvinfo.AvailableNumber;
        MinCoolTime = csvinfo.MinCoolTime;
        MaxCoolTime = csvinfo.MaxCoolTime;
    }
}
