/*
 * Loads the ExtendInven sheet through LoadDataMgr and keeps its rows in sheet order.
 * GetExtendInvenList then picks the rows of one extension type by matching the enum's name against
 * each row's Type string.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The steps of extending the inventories, in sheet order.
/// </summary>
public class ExtendInvenTableMgr : MonoSingleton<ExtendInvenTableMgr>, ILoadData
{
    /// <summary>
    /// Empty until the sheet's callback runs, so a lookup made before that returns an empty list.
    /// </summary>
    private List<ExtendInvenInfo> m_ExtendInvenList = new List<ExtendInvenInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.ExtendInven, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<ExtendInvenInfo>(DataGID.GameDataGID.ExtendInven, delegate (ExtendInvenInfo[] infos)
        {
            // A new list on each load, so a reload replaces the rows instead of appending to them.
            m_ExtendInvenList = new List<ExtendInvenInfo>(infos);
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    public List<ExtendInvenInfo> GetExtendInvenList(Extend_Type type)
    {
        // The match is exact and case-sensitive. For example, TreasureSlot selects only rows whose
        // Type is "TreasureSlot". The result is a new list, so callers can change it without
        // touching the table.
        return m_ExtendInvenList.FindAll(info => info.Type == type.ToString());
    }

    public enum Extend_Type
    {
        TreasureSlot,
        TreasureInven,
    }
}
