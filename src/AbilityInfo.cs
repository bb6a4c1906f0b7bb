/// <summary>
/// What an ability does (Effect), when (TriggerType, TriggerCondition), the character stat it sets,
/// if any, and the runner it belongs to (CharacterId, 0 for none).
/// </summary>
public class AbilityInfo
{
    public int AbilityId;
    public string Name;
    public string Icon;
    public ItemTableMgr.Ability_Effect Effect;
    public ItemTableMgr.Ability_TriggerType TriggerType;
    public ItemTableMgr.Ability_TriggerCondition TriggerCondition;
    public ItemTableMgr.StatType StatType;
    public int CharacterId;

    public AbilityInfo(AbilityCSV csvinfo)
    {
        AbilityId = csvinfo.AbilityId;
        Name = csvinfo.Name;
        Icon = csvinfo.Icon;
        Effect = ItemTableMgr.ParseEnum(csvinfo.Effect, ItemTableMgr.Ability_Effect.None);
        TriggerType = ItemTableMgr.ParseEnum(csvinfo.TriggerType, ItemTableMgr.Ability_TriggerType.None);
        TriggerCondition = ItemTableMgr.ParseEnum(csvinfo.TriggerCondition, ItemTableMgr.Ability_TriggerCondition.None);
        StatType = ItemTableMgr.ParseEnum(csvinfo.StatType, ItemTableMgr.StatType.None);
        CharacterId = csvinfo.CharacterId;
    }
}
