/// <summary>
/// One row of the ability sheet; the enum columns hold member names.
/// </summary>
[System.Serializable]
public class AbilityCSV
{
    public int AbilityId;
    public string Name;
    public string Icon;
    public string Effect;
    public string TriggerType;
    public string TriggerCondition;
    public string StatType;
    public int CharacterId;
}
