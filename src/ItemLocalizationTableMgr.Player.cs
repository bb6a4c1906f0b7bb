/// <summary>
/// The values that fill a treasure ability's text.
/// </summary>
public partial class ItemLocalizationTableMgr
{
    /// <summary>
    /// Replaces each name in format by that value of the item's ability itemAbilityId (Value1,
    /// Value2, AbilityMaxTime, ...); a percent Value2 shows in percent. Names that are no value
    /// stay as they are. The item is the owned treasure's when only that is given.
    /// </summary>
    public string[] GetFormatsString(string[] format, PlayerData.UserTreasureItem userItem, ItemInfo item, int itemAbilityId, int evolveState)
    {
        if (item == null && userItem != null)
            item = ItemTableMgr.instance.GetItemData(userItem.ItemId);
        ItemAbilityInfo ability = item == null ? null : item.ListItemAbility.Find(info => info.ItemAbilityId == itemAbilityId);
        if (ability == null)
        {
            return format;
        }

        ItemAbilityValueInfo value = ability.GetAbilityValueInfo();
        string[] values = new string[format.Length];
        for (int i = 0; i < format.Length; i++)
        {
            System.Reflection.FieldInfo field = typeof(ItemAbilityValueInfo).GetField(format[i]);
            values[i] = field == null ? format[i] : field.GetValue(value).ToString();
            if (format[i] == "Value2" && value.UseAblePercent == 1)
            {
                values[i] = TangentFramework.Utils.RoundValue(value.Value2 * 0.01f, 3).ToString();
            }
        }
        return values;
    }
}
