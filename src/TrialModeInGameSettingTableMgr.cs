/*
 * Loads two preset tables asynchronously and links them for lookup by episode. LoadData first sets
 * both load flags to false and then requests both sheets. Each callback parses its rows from
 * dataString when GameDefine.IsTableEncodedAsJson is set and from Lines otherwise, fills its
 * dictionary and sets its own flag to true. The episode table maps EpisodeId to a
 * TrialModeInGameSettingInfo, and the preset table maps SettingInfoId to runs of rows.
 * SetInCludeData and GetSettingInfos read both dictionaries, so they need both callbacks to have
 * run or ClearData to have created empty ones.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialModeInGameSettingTableMgr : ElsarixFramework.MonoSingleton<TrialModeInGameSettingTableMgr>, ILoadData
{
    Dictionary<int, List<SettingInfo>> m_SettingInfoTable;
    /// <summary>
    /// Keyed by EpisodeId; a repeated EpisodeId keeps the last row read.
    /// </summary>
    Dictionary<int, TrialModeInGameSettingInfo> m_TrialModeInGameSettingInfoTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.TrialModeInGameSettingInfo, this);

        // The indexer adds or overwrites, so each flag reads false until its callback finishes, on
        // a reload as well.
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TrialModeInGameSettingInfo.ToString()] = false;
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TrialModeSettingInfo.ToString()] = false;

        // 게임설정테이블아이디
        WWWData.RequestReadFromGoogleDrive(535906890, 
            (WWWData docs) =>
            {
                TrialModeInGameSettingCSV[] arrDocs = GameDefine.IsTableEncodedAsJson
                    ? TangentFramework.Utils.GetInstance_Docs<TrialModeInGameSettingCSV[]>(docs.dataString)
                    : TangentFramework.Utils.GetInstance_Docs<TrialModeInGameSettingCSV[]>(docs.Lines);
                // With zero rows the dictionary is not replaced and keeps its previous value,
                // which is null if nothing has assigned it yet.
                if (arrDocs.Length > 0)
                {
                    m_TrialModeInGameSettingInfoTable = new Dictionary<int, TrialModeInGameSettingInfo>();

                    foreach (var param_arrDocs in arrDocs)
                    {
                        m_TrialModeInGameSettingInfoTable[param_arrDocs.EpisodeId] = new TrialModeInGameSettingInfo(param_arrDocs);
                    }
                }

                // The flag becomes true only if its key still exists, so the callback never adds a
                // key that was removed in the meantime.
                if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.TrialModeInGameSettingInfo.ToString()))
                {
                    LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TrialModeInGameSettingInfo.ToString()] = true;
                }
            }, false);

        // 설예셋팅아이디
        WWWData.RequestReadFromGoogleDrive(2099649605,
            (WWWData docs) =>
            {
                TrialModeSettingInfoCSV[] arrDocs = GameDefine.IsTableEncodedAsJson
                    ? TangentFramework.Utils.GetInstance_Docs<TrialModeSettingInfoCSV[]>(docs.dataString)
                    : TangentFramework.Utils.GetInstance_Docs<TrialModeSettingInfoCSV[]>(docs.Lines);
                // This check is required because SetSettingInfoData reads infos[0].
                if (arrDocs.Length > 0)
                {
                    m_SettingInfoTable = new Dictionary<int, List<SettingInfo>>();
                    m_SettingInfoTable = SetSettingInfoData(arrDocs);
                }

                if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.TrialModeSettingInfo.ToString()))
                {
                    LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TrialModeSettingInfo.ToString()] = true;
                }
            }, false);
    }

    public void ClearData()
    {
        m_SettingInfoTable = new Dictionary<int, List<SettingInfo>>();
        m_TrialModeInGameSettingInfoTable = new Dictionary<int, TrialModeInGameSettingInfo>();
    }

    public void BeforehandTranslate()
    {
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {
    }

    public void SetInCludeData()
    {
        // A group is attached only when its SettingInfoId key equals an EpisodeId key of the
        // episode table.
        foreach (var param_SettingInfo in m_SettingInfoTable.Keys)
        {
            if (m_TrialModeInGameSettingInfoTable.ContainsKey(param_SettingInfo))
            {
                m_TrialModeInGameSettingInfoTable[param_SettingInfo].ListSettingInfo = m_SettingInfoTable[param_SettingInfo];
            }
        }
    }

    /// <summary>
    /// Splits rows into runs of consecutive equal SettingInfoId, and a later run whose id was
    /// already seen replaces the earlier one. For ids 5,5,7,5 the result is 5 → [fourth row] and 7
    /// → [third row].
    /// </summary>
    Dictionary<int, List<SettingInfo>> SetSettingInfoData(TrialModeSettingInfoCSV[] infos)
    {
        List<SettingInfo> list = new List<SettingInfo>();
        Dictionary<int, List<SettingInfo>> dic = new Dictionary<int, List<SettingInfo>>();

        int curSettingInfoId = infos[0].SettingInfoId ;
        for (int i = 0; i < infos.Length; i++)
        {
            SettingInfo info = new SettingInfo(infos[i]);
            list.Add(info);
            // Short-circuit evaluation keeps infos[i + 1] from being read on the last row.
            if (infos.Length - 1 == i || infos[i + 1].SettingInfoId != curSettingInfoId)
            {
                dic[curSettingInfoId] = list;

                // A fresh list starts only when another row follows, so a stored list is never
                // shared with the next run.
                if (infos.Length > i + 1)
                {
                    list = new List<SettingInfo>();
                    curSettingInfoId = infos[i + 1].SettingInfoId;
                }
            }
        }
        return dic;
    }

    #region Get ReadonlyData
    public Dictionary<int, TrialModeInGameSettingInfo> GetTrialModeInGameSettingInfoTable()
    {
        return m_TrialModeInGameSettingInfoTable;
    }

    /// <summary>
    /// Goes from the episode to its SettingInfoId and then to the grouped rows, without using
    /// ListSettingInfo, and returns null for an unknown episode.
    /// </summary>
    public List<SettingInfo> GetSettingInfos(int episodeId)
    {
        if(m_TrialModeInGameSettingInfoTable.ContainsKey(episodeId))
            return m_SettingInfoTable[m_TrialModeInGameSettingInfoTable[episodeId].SettingInfoId];

        return null;
    }
    #endregion
}
