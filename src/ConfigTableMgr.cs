/*
 * Registers with LoadDataMgr, loads the config sheet rows directly as ConfigInfo, and keeps them
 * by key for GetConfigData. Until the load callback runs, the table is empty, so every lookup logs
 * an error and reads as 0.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The game's named integer settings.
/// </summary>
public class ConfigTableMgr : MonoSingleton<ConfigTableMgr>, ILoadData
{
    private Dictionary<string, ConfigInfo> m_ConfigTable = new Dictionary<string, ConfigInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Config, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<ConfigInfo>(DataGID.GameDataGID.Config, delegate (ConfigInfo[] infos)
        {
            m_ConfigTable = new Dictionary<string, ConfigInfo>();
            foreach (ConfigInfo kv in infos)
            {
                // Indexer assignment, so a repeated key keeps the last row's value instead of
                // throwing.
                m_ConfigTable[kv.Key] = kv;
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
    /// A key the sheet lacks is logged and reads as 0.
    /// </summary>
    public int GetConfigData(string key)
    {
        ConfigInfo info = null;
        // A stored 0 and a missing key return the same value; only the logged error tells them
        // apart.
        if (!m_ConfigTable.TryGetValue(key, out info))
        {
            CLog.LogError("ConfigTableMgr: no config " + key);
            return 0;
        }
        return info.Value;
    }
}
