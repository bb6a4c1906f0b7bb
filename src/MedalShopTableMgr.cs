using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The medal shop's offers by id.
/// </summary>
public class MedalShopTableMgr : MonoSingleton<MedalShopTableMgr>, ILoadData
{
    private Dictionary<int, MedalShopInfo> m_MedalShopTable = new Dictionary<int, MedalShopInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.MedalShop, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<MedalShopCSV>(DataGID.GameDataGID.MedalShop, delegate (MedalShopCSV[] infos)
        {
            m_MedalShopTable = new Dictionary<int, MedalShopInfo>();
            foreach (MedalShopCSV kv in infos)
            {
                m_MedalShopTable[kv.MedalShopId] = new MedalShopInfo(kv);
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
    /// Null for an offer the sheet lacks.
    /// </summary>
    public MedalShopInfo GetMedalShopInfo(int medalShopId)
    {
        MedalShopInfo info = null;
        m_MedalShopTable.TryGetValue(medalShopId, out info);
        return info;
    }

    /// <summary>
    /// Whether the player may still buy an offer of the day's medal shop.
    /// </summary>
    public enum SHOP_PURCHASE_AVAILABLE
    {
        AVAILABLE = 0,
        UNAVAILABLE = 1,
    }
}
