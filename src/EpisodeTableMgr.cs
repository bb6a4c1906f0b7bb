/*
 * Loads the episode sheet and the episode-stage sheet into two dictionaries, keyed by episode id
 * and by stage id, and answers queries from them. LoadData registers this manager with LoadDataMgr
 * and requests both sheets. Each sheet's callback replaces its whole dictionary. Until the sheets
 * arrive, the tables are empty and the lookups return null. The map queries walk an episode's
 * StageIds in order and resolve each one through the stage table.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// Episodes, in sheet order, and their stages. Episode 10001 is the gold map and 10002 the BMO map
/// (the bonus maps); the special event maps are the episodes from the config's
/// SpecialEventMapEpisodeMIN to SpecialEventMapEpisodeMAX.
/// </summary>
public partial class EpisodeTableMgr : MonoSingleton<EpisodeTableMgr>, ILoadData
{
    public const int GoldMapID = 10001;
    public const int BMOMapID = 10002;
    const string EpisodeStage = "EpisodeStage";

    private Dictionary<int, EpisodeInfo> m_EpisodeTable = new Dictionary<int, EpisodeInfo>();
    private Dictionary<int, EpisodeStageInfo> m_EpisodeStageTable = new Dictionary<int, EpisodeStageInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
        loader.AddToILoadDataList(DataGID.GameDataGID.Episode, this);
        loader.LoadSheet<EpisodeCSV>(DataGID.GameDataGID.Episode, delegate (EpisodeCSV[] infos)
        {
            // A new dictionary replaces the old one, so a reload drops episodes the new sheet
            // lacks. A duplicate Id keeps the later row.
            m_EpisodeTable = new Dictionary<int, EpisodeInfo>();
            foreach (EpisodeCSV kv in infos)
            {
                m_EpisodeTable[kv.Id] = new EpisodeInfo(kv);
            }
        });
        loader.LoadSheet<EpisodeStageCSV>(DataGID.GameDataGID.EpisodeStage, delegate (EpisodeStageCSV[] infos)
        {
            m_EpisodeStageTable = new Dictionary<int, EpisodeStageInfo>();
            foreach (EpisodeStageCSV kv in infos)
            {
                // Stages are keyed by StageId, not by episode. A stage shared by several episodes
                // is stored once, and a duplicate StageId keeps the later row.
                m_EpisodeStageTable[kv.StageId] = new EpisodeStageInfo(kv);
            }
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    public Dictionary<int, EpisodeInfo> GetEpisodeList()
    {
        return m_EpisodeTable;
    }

    /// <summary>
    /// Null for an episode the sheet lacks.
    /// </summary>
    public EpisodeInfo GetEpisodeInfo(int episodeId)
    {
        EpisodeInfo info = null;
        m_EpisodeTable.TryGetValue(episodeId, out info);
        return info;
    }

    public EpisodeStageInfo GetEpisodeStageInfo(int stageId)
    {
        EpisodeStageInfo info = null;
        m_EpisodeStageTable.TryGetValue(stageId, out info);
        return info;
    }

    public bool CheckGoldMap(int episodeId)
    {
        return episodeId == GoldMapID;
    }

    public bool CheckBMOMap(int episodeId)
    {
        return episodeId == BMOMapID;
    }

    public bool CheckBonusMap(int episodeId)
    {
        return CheckGoldMap(episodeId) || CheckBMOMap(episodeId);
    }

    public bool CheckSpecialMap(int episodeId)
    {
        // Both bounds are inclusive and are read from the config on every call.
        return episodeId >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMIN")
            && episodeId <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMAX");
    }

    public int GetGoldMapStartID()
    {
        return GoldMapID;
    }

    /// <summary>
    /// The highest episode id below the bonus maps.
    /// </summary>
    public int GetLastEpisodeID()
    {
        // Starting at 0 means an empty table, or one holding only bonus-map ids, yields 0. Ids at
        // or above GoldMapID are skipped: keys {1, 2, 3, 10001} give 3.
        int last = 0;
        foreach (int id in m_EpisodeTable.Keys)
        {
            if (id < GoldMapID && id > last)
            {
                last = id;
            }
        }
        return last;
    }

    /// <summary>
    /// The episode's platforms in running order: each stage's MapList. With stage markers, each
    /// stage's maps sit between "EpisodeStage" + its id (two digits) and "EpisodeStageEnd".
    /// </summary>
    public string[] GetEpisodeMapNames(int episodeId, bool withStageMarker)
    {
        // An unknown episode yields an empty array, never null.
        List<string> names = new List<string>();
        EpisodeInfo episode = GetEpisodeInfo(episodeId);
        if (episode == null)
        {
            return names.ToArray();
        }

        foreach (int stageId in episode.StageIds)
        {
            EpisodeStageInfo stage = GetEpisodeStageInfo(stageId);
            if (withStageMarker)
            {
                // The "00" format pads to at least two digits: stage 7 gives "EpisodeStage07",
                // while stage 123 stays "EpisodeStage123".
                names.Add(EpisodeStage + stageId.ToString("00"));
            }
            // A stage missing from the stage sheet still gets both markers but adds no maps.
            // GetChangeMapPoint counts the same way, so its indexes line up with this array.
            if (stage != null && stage.MapList != null)
            {
                names.AddRange(stage.MapList);
            }
            if (withStageMarker)
            {
                names.Add(EpisodeStage + "End");
            }
        }
        return names.ToArray();
    }
}
