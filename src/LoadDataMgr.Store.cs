using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The store's tables in the docs step.
/// </summary>
public partial class LoadDataMgr
{
    partial void AddStoreTables(List<ILoadData> tables)
    {
        tables.Add(MonoSingleton<InAppPurchaseTableMgr>.instance);
        tables.Add(MonoSingleton<SpecialShopTableMgr>.instance);
        tables.Add(MonoSingleton<ExtractTableMgr>.instance);
    }
}
