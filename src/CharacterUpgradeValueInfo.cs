/// <summary>
/// Holds one upgrade-value row built from a CSV record: the constructor copies the ids, grade and
/// max level directly and turns the enhance-type text into the enum.
/// </summary>
public class CharacterUpgradeValueInfo
{
    public int ItemAbilityId;
    public int ItemId;
    public int AbilityId;
    public int Grade;
    public ItemTableMgr.ItemAbility_EnhanceType EnhanceType;
    public int MaxLevel;

    public CharacterUpgradeValueInfo(CharacterUpgradeValueCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        ItemAbilityId = csvinfo.ItemAbilityId;
        AbilityId = csvinfo.AbilityId;

        Grade = csvinfo.Grade;

        // Parse runs only when this check passes; otherwise EnhanceType keeps the enum's default
        // zero value.
        if (TangentFramework.Utils.IsEnumParseName(typeof(ItemTableMgr.ItemAbility_EnhanceType), csvinfo.EnhanceType))
        {
            EnhanceType = (ItemTableMgr.ItemAbility_EnhanceType)System.Enum.Parse(typeof(ItemTableMgr.ItemAbility_EnhanceType), csvinfo.EnhanceType);
        }

        MaxLevel = csvinfo.MaxLevel;
    }
}
