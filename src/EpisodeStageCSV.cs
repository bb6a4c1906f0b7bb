/// <summary>
/// Serializable row of stage settings for one episode stage. It holds the stage's map list,
/// effects, random timing and occurrence range, sound, and the factors for portals and hurdles.
/// List fields stay as raw strings.
/// </summary>
[System.Serializable]
public class EpisodeStageCSV {
    public int StageId;
    public string Name;
    public int PatternId;
    public string MapList;
    public int Hpr;
    public int GraphicEffectId;
    public string EffectItemIds;
    public int CalcRandInterval;
    public int CalcRandPercent;
    public int DurationDistance;
    public int OccurrenceMin;
    public int OccurrenceMax;
    public string StageSound;
    public int SpeedVariation;
    public int BattlePorterMobLvDefaultValue;   //!< ポーターモブのレベルのデフォルト値
    public int ChasePortalCoolTimeFactor;       //!< 追跡ポータルのクールタイムの係数
    public int RushHurdleSpeedFactor;
    public string ImageArrow;
}
