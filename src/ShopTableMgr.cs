/*
 * Holds the shop rows as ShopInfo objects in a list that the LoadDataMgr callback in LoadData
 * rebuilds. It answers queries by ShopType with new filtered lists; its other ILoadData hooks do
 * nothing.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The shop's offers, in sheet order.
/// </summary>
public class ShopTableMgr : MonoSingleton<ShopTableMgr>, ILoadData
{
    private List<ShopInfo> m_ShopList = new List<ShopInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Shop, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<ShopCSV>(DataGID.GameDataGID.Shop, delegate (ShopCSV[] infos)
        {
            // A new list replaces the old one, so reloading never duplicates offers.
            m_ShopList = new List<ShopInfo>();
            foreach (ShopCSV kv in infos)
            {
                m_ShopList.Add(new ShopInfo(kv));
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

    public List<ShopInfo> GetShopListByType(ShopType type)
    {
        // Filters in sheet order. An unmatched type, or a table not yet loaded, gives an empty
        // list.
        return m_ShopList.FindAll(shop => shop.Type == type);
    }

    /// <summary>
    /// The stamina (heart) offers.
    /// </summary>
    public List<ShopInfo> GetShopListStaminaType()
    {
        // Covers ShopType.Stamina only; StaminaFreeCoupon offers are not included.
        return GetShopListByType(ShopType.Stamina);
    }

    public enum ShopType
    {
        None = 0,
        Coin,
        Stamina,
        StaminaFreeCoupon,
        Buddy,
    }
}
