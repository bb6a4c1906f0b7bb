/*
 * Holds the special shop's offers. LoadData registers the table with LoadDataMgr under the
 * SpecialShop id and asks it to load the sheet, and the sheet's callback turns every row into a
 * SpecialShopInfo. The getters then read that list, whole or filtered by type.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The special shop's offers, in sheet order.
/// </summary>
public class SpecialShopTableMgr : MonoSingleton<SpecialShopTableMgr>, ILoadData
{
    private List<SpecialShopInfo> m_SpecialShopList = new List<SpecialShopInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.SpecialShop, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<SpecialShopCSV>(DataGID.GameDataGID.SpecialShop, delegate (SpecialShopCSV[] infos)
        {
            // A fresh list is made on each load, so a second load replaces the offers instead of
            // adding to them.
            m_SpecialShopList = new List<SpecialShopInfo>();
            foreach (SpecialShopCSV kv in infos)
            {
                m_SpecialShopList.Add(new SpecialShopInfo(kv));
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

    public List<SpecialShopInfo> GetSpecialShopList()
    {
        // Returns the list itself, so whatever a caller does to it changes the table.
        return m_SpecialShopList;
    }

    public List<SpecialShopInfo> GetShopListByType(SpecialShopType type)
    {
        // FindAll gives a new list in sheet order, which is empty when no offer has the type.
        return m_SpecialShopList.FindAll(shop => shop.Type == type);
    }

    public enum SpecialShopType
    {
        None = 0,
        Coin,
        Stamina,
        Stamina2,
        StaminaFreeCoupon,
        ExpPotion,
        Character,
        Buddy,
        BuddyItem,
        Treasure,
        Material,
        Gacha,
    }
}
