/*
 * Loads the Extract sheet through LoadDataMgr and turns each row into an ExtractInfo. Lookups then
 * search that list by source item id.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// What items can be taken apart into.
/// </summary>
public class ExtractTableMgr : MonoSingleton<ExtractTableMgr>, ILoadData
{
    private List<ExtractInfo> m_ExtractList = new List<ExtractInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Extract, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<ExtractCSV>(DataGID.GameDataGID.Extract, delegate (ExtractCSV[] infos)
        {
            // A new list on each load, so reloading replaces the entries instead of doubling them.
            m_ExtractList = new List<ExtractInfo>();
            foreach (ExtractCSV kv in infos)
            {
                m_ExtractList.Add(new ExtractInfo(kv));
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
    /// Null for an item that cannot be taken apart.
    /// </summary>
    public ExtractInfo GetExtractInfo_SourceId(int sourceItemId)
    {
        // Returns the first entry in sheet order when several rows share the same source id.
        return m_ExtractList.Find(info => info.SourceItemId == sourceItemId);
    }

    public List<ExtractInfo> GetExtractList(int sourceItemId)
    {
        // Every row with the same source id, in sheet order, or an empty list when there are none.
        return m_ExtractList.FindAll(info => info.SourceItemId == sourceItemId);
    }

    public bool IsExtract(int sourceItemId)
    {
        // True exactly when GetExtractInfo_SourceId finds an entry, so it shares the same
        // first-match search.
        return GetExtractInfo_SourceId(sourceItemId) != null;
    }
}
