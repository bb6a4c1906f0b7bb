/// <summary>
/// One row of the character upgrade sheet: the level cap of a character's ability at a grade.
/// </summary>
[System.Serializable]
public class CharacterUpgradeValueCSV
{
    public int ItemAbilityId;
    public int ItemId;
    public int AbilityId;
    public int Grade;
    public string EnhanceType;
    public int MaxLevel;
}
