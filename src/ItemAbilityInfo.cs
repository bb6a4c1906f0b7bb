/// <summary>
/// An ability that an item gives. Ability is its Ability row, joined once the sheets are in.
/// </summary>
public class ItemAbilityInfo
{
    public int ItemAbilityId;
    public int ItemId;
    public int AbilityId;
    public AbilityInfo Ability;
    public ItemTableMgr.ItemAbility_EnhanceType EnhanceType;
    public int DefaultLevel;
    public int MaxLevel;
    public int OpenIfEvolved;
    public string AbilitySkillDescription;
    ItemAbilityCSV m_Values;

    public ItemAbilityInfo(ItemAbilityCSV csvinfo)
    {
        ItemAbilityId = csvinfo.ItemAbilityId;
        ItemId = csvinfo.ItemId;
        AbilityId = csvinfo.AbilityId;
        EnhanceType = ItemTableMgr.ParseEnum(csvinfo.EnhanceType, ItemTableMgr.ItemAbility_EnhanceType.None);
        DefaultLevel = csvinfo.DefaultLevel;
        MaxLevel = csvinfo.MaxLevel;
        OpenIfEvolved = csvinfo.OpenIfEvolved;
        m_Values = csvinfo;
    }

    /// <summary>
    /// The amount the ability gives (Value2).
    /// </summary>
    public int GetAbilityValue()
    {
        return m_Values.Value2;
    }

    /// <summary>
    /// A new copy of the ability's values, for the item that gives it.
    /// </summary>
    public ItemAbilityValueInfo GetAbilityValueInfo()
    {
        return new ItemAbilityValueInfo(m_Values);
    }
}
