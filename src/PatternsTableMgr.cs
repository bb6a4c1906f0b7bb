using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The run patterns, by name and mode (normal or battle), and the settings of the battle, boss and
/// bonus modes.
/// </summary>
public class PatternsTableMgr : MonoSingleton<PatternsTableMgr>, ILoadData
{
    private List<PlatformPatternInfo> m_PatternList = new List<PlatformPatternInfo>();
    private List<EnemyPatternSettingInfo> m_SettingList = new List<EnemyPatternSettingInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
        loader.AddToILoadDataList(DataGID.GameDataGID.Patterns, this);
        loader.LoadSheet<PatternCSV>(DataGID.GameDataGID.Patterns, delegate (PatternCSV[] infos)
        {
            m_PatternList = SetPatternData(infos);
        });
        loader.LoadSheet<EnemyPatternSettingInfo>(DataGID.GameDataGID.PatternSetting, delegate (EnemyPatternSettingInfo[] infos)
        {
            m_SettingList = new List<EnemyPatternSettingInfo>(infos);
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// Groups consecutive rows of the same pattern variant.
    /// </summary>
    List<PlatformPatternInfo> SetPatternData(PatternCSV[] infos)
    {
        List<PlatformPatternInfo> list = new List<PlatformPatternInfo>();
        List<PatternRowInfo> rows = new List<PatternRowInfo>();
        for (int i = 0; i < infos.Length; i++)
        {
            rows.Add(new PatternRowInfo(infos[i]));
            PatternCSV next = i + 1 < infos.Length ? infos[i + 1] : null;
            if (next == null || next.Name != infos[i].Name || next.Variant != infos[i].Variant || next.StageId != infos[i].StageId || next.IsBattle != infos[i].IsBattle)
            {
                list.Add(new PlatformPatternInfo { Name = infos[i].Name, StageId = infos[i].StageId, IsBattle = infos[i].IsBattle == 1, rows = rows.ToArray() });
                rows.Clear();
            }
        }
        return list;
    }

    /// <summary>
    /// The variants of the pattern for the stage and mode. A name with a platform suffix, such as
    /// "A:I" (wave A on the ice kingdom), falls back to the plain name when the sheet has no
    /// variant for that platform.
    /// </summary>
    List<PlatformPatternInfo> GetVariants(string name, int stageId, bool isBattle)
    {
        List<PlatformPatternInfo> variants = m_PatternList.FindAll(info => info.Name == name && (info.StageId == stageId || info.StageId == 0) && info.IsBattle == isBattle);
        return variants.Count == 0 && name.Contains(":") ? GetVariants(name.Substring(0, name.IndexOf(':')), stageId, isBattle) : variants;
    }

    /// <summary>
    /// The first variant of the pattern for the stage and mode; null when there is none.
    /// </summary>
    public PatternRowInfo[] GetPattern(string name, int stageId, bool isBattle)
    {
        List<PlatformPatternInfo> variants = GetVariants(name, stageId, isBattle);
        return variants.Count > 0 ? variants[0].rows : null;
    }

    /// <summary>
    /// A variant of the pattern picked at random other than the one picked before (prevPattern,
    /// which it updates), unless it is the only one; null when there is none.
    /// </summary>
    public PatternRowInfo[] GetOtherPattern(string name, int stageId, ref int prevPattern, bool isBattle)
    {
        List<PlatformPatternInfo> variants = GetVariants(name, stageId, isBattle);
        if (variants.Count == 0)
        {
            return null;
        }

        int index = UnityEngine.Random.Range(0, variants.Count);
        if (variants.Count > 1 && index == prevPattern)
        {
            index = (index + 1) % variants.Count;
        }
        prevPattern = index;
        return variants[index].rows;
    }

    /// <summary>
    /// The variants of every pattern the stage can play, by pattern name.
    /// </summary>
    public Dictionary<string, List<PlatformPatternInfo>> GetInGamePatterns(int stageId)
    {
        Dictionary<string, List<PlatformPatternInfo>> patterns = new Dictionary<string, List<PlatformPatternInfo>>();
        foreach (PlatformPatternInfo info in m_PatternList.FindAll(item => item.StageId == stageId || item.StageId == 0))
        {
            if (!patterns.ContainsKey(info.Name))
            {
                patterns[info.Name] = new List<PlatformPatternInfo>();
            }
            patterns[info.Name].Add(info);
        }
        return patterns;
    }

    /// <summary>
    /// A pattern that ground with none of its own may hold (Start, Mid or a platform group's),
    /// picked at random; null when there is none.
    /// </summary>
    public PatternRowInfo[] GetRandomNormalPattern()
    {
        List<PlatformPatternInfo> normal = m_PatternList.FindAll(info => !info.IsBattle && (info.Name == "Start" || info.Name == "Mid" || System.Enum.IsDefined(typeof(PlatformBuilder.PLATFORM_ARRANGE_TYPE), info.Name)));
        return normal.Count > 0 ? normal[UnityEngine.Random.Range(0, normal.Count)].rows : null;
    }

    /// <summary>
    /// The setting of the mode for its enterModeNum-th entry: the row with the highest
    /// EnterModeNum not above it; null when there is none.
    /// </summary>
    EnemyPatternSettingInfo GetSettingData(string type, int enterModeNum, bool largePortal)
    {
        EnemyPatternSettingInfo found = null;
        foreach (EnemyPatternSettingInfo info in m_SettingList)
        {
            if (info.Type == type && (info.LargePortal == 1) == largePortal && info.EnterModeNum <= enterModeNum && (found == null || info.EnterModeNum > found.EnterModeNum))
            {
                found = info;
            }
        }
        return found;
    }

    public EnemyPatternSettingInfo GetEnemySettingData(int enterModeNum, bool largePortal)
    {
        return GetSettingData("Battle", enterModeNum, largePortal);
    }

    public EnemyPatternSettingInfo GetDesertBossSettingData(int enterModeNum, bool largePortal)
    {
        return GetSettingData("DesertBoss", enterModeNum, largePortal);
    }

    public void SetEnemyPatternData(int enterModeNum, bool largePortal, ref string curWaveName, ref int endWaveIndex)
    {
        SetWaveData(GetEnemySettingData(enterModeNum, largePortal), ref curWaveName, ref endWaveIndex);
    }

    public void SetDesertBossPatternData(int enterModeNum, bool largePortal, ref string curWaveName, ref int endWaveIndex)
    {
        SetWaveData(GetDesertBossSettingData(enterModeNum, largePortal), ref curWaveName, ref endWaveIndex);
    }

    /// <summary>
    /// Picks the next wave at random among the setting's waves; with no setting both stay as they
    /// are.
    /// </summary>
    void SetWaveData(EnemyPatternSettingInfo info, ref string curWaveName, ref int endWaveIndex)
    {
        if (info == null)
        {
            return;
        }
        string[] waves = TangentFramework.Utils.ConvertToStrList(info.WaveNames);
        curWaveName = waves[UnityEngine.Random.Range(0, waves.Length)];
        endWaveIndex = info.EndWaveIndex;
    }

    /// <summary>
    /// The gold map's clear bonus: its ClearCoinPercent of the coins collected, rounded down.
    /// </summary>
    public int CalcClearGoldMapCoin(int coin)
    {
        EnemyPatternSettingInfo info = GetSettingData("GoldMap", int.MaxValue, false);
        return info == null ? 0 : coin * info.ClearCoinPercent / 100;
    }

    public int CalcClearBMOMapCoin(int bmoCoin)
    {
        EnemyPatternSettingInfo info = GetSettingData("BMOMap", int.MaxValue, false);
        return info == null ? 0 : bmoCoin * info.ClearCoinPercent / 100;
    }
}
