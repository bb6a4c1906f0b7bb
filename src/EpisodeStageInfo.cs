/*
 * Builds a stage record from one CSV row object. Most columns are copied directly, the map list is
 * split into separate names, the effect item ids become an int array, and four percentage columns
 * are scaled into fractions.
 */
using UnityEngine;

public class EpisodeStageInfo
{
    public int StageId;
    public string Name;
    public int PatternId;
    public string[] MapList;
    public int Hpr;
    public string EpisodeEffectId;
    public int GraphicEffectId;
    public int[] EffectItemIds;
    public int CalcRandInterval;
    public float CalcRandPercent;
    public int DurationDistance;
    public int OccurrenceMin;
    public int OccurrenceMax;
    public string StageSound;
    public float SpeedVariation;
    public int BattlePorterMobLvDefaultValue;
    public float ChasePortalCoolTimeFactor;
    public float RushHurdleSpeedFactor;
    public string ImageArrow;

    public EpisodeStageInfo(EpisodeStageCSV csvinfo)
    {
        this.StageId = csvinfo.StageId;
        this.Name = csvinfo.Name;
        this.PatternId = csvinfo.PatternId;

        // MapList stays null when the column is null or empty. Otherwise, splitting on commas and
        // double quotes with empty entries removed turns "\"a\",\"b\"" into ["a","b"].
        if (!string.IsNullOrEmpty(csvinfo.MapList))
        {
            this.MapList = csvinfo.MapList.Split(new char[] { ',', '"' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        this.Hpr = csvinfo.Hpr;
        this.GraphicEffectId = csvinfo.GraphicEffectId;
        this.EffectItemIds = TangentFramework.Utils.ConvertToIntList(csvinfo.EffectItemIds);
        this.CalcRandInterval = csvinfo.CalcRandInterval;
        // The column holds a percentage, so it is multiplied by 0.01 and passed to RoundValue with
        // 3. For example, 25 becomes 0.25.
        this.CalcRandPercent = TangentFramework.Utils.RoundValue(csvinfo.CalcRandPercent * 0.01f, 3);
        this.DurationDistance = csvinfo.DurationDistance;
        this.OccurrenceMin = csvinfo.OccurrenceMin;
        this.OccurrenceMax = csvinfo.OccurrenceMax;
        this.StageSound = csvinfo.StageSound;
        // The same percentage-to-fraction scaling applies here and to the two factors below, so
        // 150 becomes 1.5.
        this.SpeedVariation = TangentFramework.Utils.RoundValue(csvinfo.SpeedVariation * 0.01f, 3);
        this.BattlePorterMobLvDefaultValue = csvinfo.BattlePorterMobLvDefaultValue;
        this.ChasePortalCoolTimeFactor = TangentFramework.Utils.RoundValue(csvinfo.ChasePortalCoolTimeFactor * 0.01f, 3);
        this.RushHurdleSpeedFactor = TangentFramework.Utils.RoundValue(csvinfo.RushHurdleSpeedFactor * 0.01f, 3);
        this.ImageArrow = csvinfo.ImageArrow;
    }
}
