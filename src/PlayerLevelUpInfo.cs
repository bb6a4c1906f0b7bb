/// <summary>
/// One player (team) level and the total experience it takes to reach it.
/// </summary>
[System.Serializable]
public class PlayerLevelUpInfo
{
    public int Level;
    public int Exp;
}
