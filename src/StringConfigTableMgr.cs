/*
 * Loads the StringConfig sheet through LoadDataMgr into a dictionary from key to value. Lookups go
 * through TryGetStringConfigData, or through GetStringConfigData, which also logs a missing key.
 * Until the load callback has run, the table is empty and every lookup fails.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The game's named text settings.
/// </summary>
public class StringConfigTableMgr : MonoSingleton<StringConfigTableMgr>, ILoadData
{
    private Dictionary<string, string> m_StringConfigTable = new Dictionary<string, string>();

    #region ILoadData_Function
    public void LoadData()
    {
        // Registered with LoadDataMgr before the sheet load starts.
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.StringConfig, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<StringConfigInfo>(DataGID.GameDataGID.StringConfig, delegate (StringConfigInfo[] infos)
        {
            // A new dictionary on each load, so keys from an earlier load do not survive a reload.
            m_StringConfigTable = new Dictionary<string, string>();
            foreach (StringConfigInfo kv in infos)
            {
                // The indexer overwrites, so a key repeated in the sheet keeps its last row's
                // value instead of throwing.
                m_StringConfigTable[kv.Key] = kv.Value;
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

    /// <summary>
    /// A key the sheet lacks is logged and reads as an empty string.
    /// </summary>
    public string GetStringConfigData(string key)
    {
        string value;
        if (!TryGetStringConfigData(key, out value))
        {
            CLog.LogError("StringConfigTableMgr: no string config " + key);
        }
        return value;
    }

    public bool TryGetStringConfigData(string key, out string value)
    {
        if (m_StringConfigTable.TryGetValue(key, out value))
        {
            return true;
        }
        // A missing key yields an empty string, never null.
        value = string.Empty;
        return false;
    }
}
