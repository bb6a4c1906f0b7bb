using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The gachas, by id in sheet order.
/// </summary>
public class GachaTableMgr : MonoSingleton<GachaTableMgr>, ILoadData
{
    private Dictionary<int, GachaInfo> m_GachaTable = new Dictionary<int, GachaInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Gacha, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<GachaCSV>(DataGID.GameDataGID.Gacha, delegate (GachaCSV[] infos)
        {
            m_GachaTable = new Dictionary<int, GachaInfo>();
            foreach (GachaCSV kv in infos)
            {
                m_GachaTable[kv.GachaId] = new GachaInfo(kv);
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
    /// Null for a gacha the sheet lacks.
    /// </summary>
    public GachaInfo GetGachaInfo(int gachaId)
    {
        GachaInfo info = null;
        m_GachaTable.TryGetValue(gachaId, out info);
        return info;
    }

    /// <summary>
    /// Every gacha, or with onlyShop only those the shop lists.
    /// </summary>
    public List<GachaInfo> GetGachaList(bool onlyShop)
    {
        return new List<GachaInfo>(m_GachaTable.Values).FindAll(gacha => !onlyShop || gacha.ShowInShop);
    }
}
