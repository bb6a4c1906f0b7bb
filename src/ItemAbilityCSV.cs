/// <summary>
/// One row of the item-ability sheet: an ability that an item gives, with its values.
/// </summary>
[System.Serializable]
public class ItemAbilityCSV
{
    public int ItemAbilityId;
    public int ItemId;
    public int AbilityId;
    public string EnhanceType;
    public int DefaultLevel;
    public int MaxLevel;
    public int OpenIfEvolved;
    public int Value1;
    public int Value2;
    public int UseAblePercent;
    public int AbilityMaxTime;
    public int AvailableNumber;
    public int MinCoolTime;
    public int MaxCoolTime;
}
