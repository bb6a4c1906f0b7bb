/*
 * Wraps a stat-to-ability dictionary with getters that each read one figure of a stat's ability,
 * falling back to null or 0 when the stat is absent.
 */
using System.Collections.Generic;

/// <summary>
/// A character's stats: for each stat, the character's ability that sets it. A stat the character
/// lacks reads as 0.
/// </summary>
public class CharacterStatInfo
{
    /// <summary>
    /// Public and filled from outside this class; one ability per stat, and setting a stat again
    /// replaces its ability.
    /// </summary>
    public Dictionary<ItemTableMgr.StatType, ItemAbilityInfo> StatList = new Dictionary<ItemTableMgr.StatType, ItemAbilityInfo>();

    public ItemAbilityInfo GetStatInfo(ItemTableMgr.StatType type)
    {
        return StatList.ContainsKey(type) ? StatList[type] : null;
    }

    public int GetStatAbilityValue(ItemTableMgr.StatType type)
    {
        return StatList.ContainsKey(type) ? StatList[type].GetAbilityValue() : 0;
    }

    public int GetAbilityMinCoolTime(ItemTableMgr.StatType type)
    {
        // The cool times, effective time and execute chance all come from the same ability value
        // info, each from a different field of it; an absent stat gives 0 for all of them.
        return StatList.ContainsKey(type) ? StatList[type].GetAbilityValueInfo().MinCoolTime : 0;
    }

    public int GetAbilityMaxCoolTime(ItemTableMgr.StatType type)
    {
        return StatList.ContainsKey(type) ? StatList[type].GetAbilityValueInfo().MaxCoolTime : 0;
    }

    public int GetAbilityEffectiveTime(ItemTableMgr.StatType type)
    {
        return StatList.ContainsKey(type) ? StatList[type].GetAbilityValueInfo().AbilityMaxTime : 0;
    }

    public int GetExecuteChange(ItemTableMgr.StatType type)
    {
        return StatList.ContainsKey(type) ? StatList[type].GetAbilityValueInfo().Value1 : 0;
    }
}
