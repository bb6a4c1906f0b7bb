/*
 * Loads the in-app purchase table for this app's bundle and keys it by Id. It then answers lookups
 * by id, by store product id, by purchase type or by shop category. LoadData registers with
 * LoadDataMgr and marks the document incomplete, then fills the table in an asynchronous callback.
 * BeforehandTranslate and every getter read that table, so they need the callback to have run
 * first. The getters return the same info objects the table holds, so changes made through them
 * are shared.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ElsarixFramework;
using TangentFramework;



public class InAppPurchaseTableMgr : MonoSingleton<InAppPurchaseTableMgr>, ILoadData
{
    /// <summary>
    /// Stays null until the first load that yields rows; queries before then would dereference
    /// null.
    /// </summary>
    private Dictionary<int, InAppPurchaseInfo> m_inAppPurchaseTable;

    #region ElsarixFrameworkFunction
    public override void Init()
    {
    }

    public override void Quit()
    {
    }
#endregion

    #region ILoadData_Function
    public void LoadData()
    {
        // Registration and the false flag are set before the request, so LoadDataMgr sees this
        // table as pending until the callback flips it to true.
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.InAppPurchase, this);
        MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InAppPurchase.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive(412188311, delegate (WWWData docs)
        {
            // The document text is parsed as JSON or as lines, chosen by the global GameDefine
            // flag.
            InAppPurchaseCSV[] infos = (GameDefine.IsTableEncodedAsJson) ?
                Utils.GetInstance_Docs<InAppPurchaseCSV[]>(docs.dataString) :
                Utils.GetInstance_Docs<InAppPurchaseCSV[]>(docs.Lines);

            // With zero parsed rows the previous table is kept as is, not replaced by an empty
            // one.
            if (infos.Length > 0)
            {
                m_inAppPurchaseTable = new Dictionary<int, InAppPurchaseInfo>();
                foreach (InAppPurchaseCSV kv in infos)
                {
                    // 패키지 번들식별자는 마켓 인앱상품 걸러내기 용도입니다.
                    if (kv.BundleIdentifier != GameDefine.BundleIdentifier)
                        continue;

                    // A later row with the same Id overwrites an earlier one, so the last matching
                    // row wins.
                    m_inAppPurchaseTable[kv.Id] = new InAppPurchaseInfo(kv);
                }
            }

            // The flag is only set to true if the key is still there, so a removed entry isn't
            // re-added.
            if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.InAppPurchase.ToString()))
            {
                MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.InAppPurchase.ToString()] = true;
            }
        }, false);

    }
    public void BeforehandTranslate()
    {
        // Overwrites Name and Description in place with localized text. An empty translation
        // leaves the table's own value, so entries without a localization keep their original
        // text.
        foreach (InAppPurchaseInfo iap in m_inAppPurchaseTable.Values)
        {
            var data = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.InAppName, iap.Id);
            if (data != string.Empty)
            {
                iap.Name = data;
            }

            data = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.InAppDescription, iap.Id);
            if (data != string.Empty)
            {
                iap.Description = data;
            }
        }
    }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    public InAppPurchaseInfo GetInAppPurchaseInfo(int id)
    {
        if (!m_inAppPurchaseTable.ContainsKey(id))
        {
            return null;
        }

        return m_inAppPurchaseTable[id];
    }

    /// <summary>
    /// Linear scan in which marketType picks which product id field is compared. For any other
    /// market value the compared id stays empty, so only an empty id would match. The first match
    /// in dictionary order is returned, or null if none matches.
    /// </summary>
    public InAppPurchaseInfo GetInAppPurchaseInfobyProductId(string id, int marketType)
    {
        foreach (InAppPurchaseInfo info in m_inAppPurchaseTable.Values)
        {
            string productid = string.Empty;
            if(marketType == (int)DeviceModel.MarketClientType.AppStore)
            {
                productid = info.IOSProductId;
            }
            else if (marketType == (int)DeviceModel.MarketClientType.GooglePlay)
            {
                productid = info.AOSProductId;
            }
            else if (marketType == (int)DeviceModel.MarketClientType.CultureLand)
            {
                productid = info.CultureLandProductId;
            }

            if (productid == id)
            {
                return info;
            }
        }
        return null;
    }

    public List<InAppPurchaseInfo> GetInAppPurchaseListByType(InAppPurchase_Type type)
    {
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

        foreach (var inappInfo in m_inAppPurchaseTable.Values)
        {
            if (inappInfo.Type == type)
                list.Add(inappInfo);
        }

        return list;
    }

    /// <summary>
    /// Only two shop types are mapped: StaminaFreeCoupon yields Heart items and the default None
    /// yields Cash items. Any other shop type gives an empty list.
    /// </summary>
    public List<InAppPurchaseInfo> GetShopInAppPurchaseList( ShopTableMgr.ShopType shopType = ShopTableMgr.ShopType.None )
    {
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

        foreach (var inappInfo in m_inAppPurchaseTable.Values)
        {
            switch ( shopType )
            {
            case ShopTableMgr.ShopType.StaminaFreeCoupon:
                if ( inappInfo.Type == InAppPurchase_Type.Heart ) {
                    list.Add(inappInfo);
                }
                break;

			case ShopTableMgr.ShopType.None:
				if( inappInfo.Type == InAppPurchase_Type.Cash ) {
					list.Add( inappInfo );
				}
				break;
            }
        }

        return list;
    }

    public List<InAppPurchaseInfo> GetLimitPakageInAppPurchaseList()
    {
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

        foreach (var inappInfo in m_inAppPurchaseTable.Values)
        {
            // Limited packages and diamond packages are both returned together by this query.
            if (inappInfo.Type == InAppPurchase_Type.LimitPakage || inappInfo.Type == InAppPurchase_Type.DiaPackage)
                list.Add(inappInfo);
        }

        return list;
    }


    //BM:전체 상품용, 다이아 구매의 경우 제외
    public List<InAppPurchaseInfo> GetAllInAppPurchaseList()
    {
        List<InAppPurchaseInfo> list = new List<InAppPurchaseInfo>();

        foreach (var inappInfo in m_inAppPurchaseTable.Values)
        {
            if (inappInfo.Type == InAppPurchase_Type.DiaPackage)
                continue;

            list.Add(inappInfo);
        }

        return list;
    }


    /// <summary>
    /// Only replaces an existing entry; an id not already loaded is ignored rather than added.
    /// </summary>
    public void SetInAppPurchaseList(int _id, InAppPurchaseInfo InApp)
    {
        if(m_inAppPurchaseTable.ContainsKey(_id))
        {
            m_inAppPurchaseTable[_id] = InApp;
        }
    }

    public void UpdateInAppPurchaseListItem(int _id, int _FirstPurchaseBonus)
    {
        if (m_inAppPurchaseTable.ContainsKey(_id))
        {
            // Changes the shared info object, so anyone already holding it sees the new bonus.
            m_inAppPurchaseTable[_id].FirstPurchaseBonus = _FirstPurchaseBonus;
        }
    }

   

    /// <summary>
    /// Returns the live dictionary, not a copy; edits to it change the table.
    /// </summary>
    public Dictionary<int, InAppPurchaseInfo> GetDataForUnitTesting()
    {
        return m_inAppPurchaseTable;
    }

    public void ClearData()
    {
        m_inAppPurchaseTable.Clear();
    }

    /// <summary>
    /// None is the value the constructors fall back to when the table's Type text doesn't parse.
    /// </summary>
    public enum InAppPurchase_Type
    {
        Cash = 0,
        Package = 1,
        LimitPakage = 2,
        DiaPackage = 3,
        Membership = 4,
        Beginner = 5,
        Heart = 6,
        None = 7,
    }

    /// <summary>
    /// Plain receipt data holders with no behavior; nothing in these files fills or reads them.
    /// </summary>
    public class IAPReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
        public string json;
    }

    public class IAPReceiptJsonData
    {
        public string json;
        public string signature;
    }


    public class IAPPayLoad
    {
        public string orderId;
        public string packageName;
        public string productId;
        public string purchaseTime;
        public string purchaseState;
        public string developerPayload;
        public string purchaseToken;
    }

}
