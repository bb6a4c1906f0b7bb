/// <summary>
/// One row of the mode settings sheet, for a mode (Type: Battle, DesertBoss, GoldMap or BMOMap)
/// from its EnterModeNum-th entry on, with or without the large portal: the waves it may play
/// (WaveNames, comma list) up to EndWaveIndex, how much the monsters' level range grows, and the
/// clear bonus in percent of the coins collected.
/// </summary>
[System.Serializable]
public class EnemyPatternSettingInfo
{
    public string Type;
    public int EnterModeNum;
    public int LargePortal;
    public string WaveNames;
    public int EndWaveIndex;
    public int MinLevelIncrease;
    public int MaxLevelIncrease;
    public int ClearCoinPercent;
}
