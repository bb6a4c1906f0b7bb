/// <summary>
/// Pairs a level with its required experience; the parameterless constructor leaves both fields 0.
/// </summary>
public class CharacterNeedExpForLevelUpInfo  {
    public int Level;
    public int Exp;

    public CharacterNeedExpForLevelUpInfo()
    { }

    public CharacterNeedExpForLevelUpInfo(int level, int exp)
    {
        Level = level;
        Exp = exp;
    }
}
