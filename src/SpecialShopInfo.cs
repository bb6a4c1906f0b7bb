/*
 * Builds one shop offer from a loaded sheet row. It copies the row's plain fields, turns the type
 * and price type texts into enums through ItemTableMgr.ParseEnum with None passed as the fallback,
 * and makes a ProductItem for each string listed under "Items" in the row's JSON.
 * SpecialShopTableMgr creates one per row while loading.
 */
using System.Collections.Generic;

/// <summary>
/// One offer of the special (event) shop.
/// </summary>
public class SpecialShopInfo
{
    public int SpecialShopId;
    public SpecialShopTableMgr.SpecialShopType Type;
    public string Name;
    public string Description;
    public string Icon;
    public ItemTableMgr.ItemInfo_ItemType PriceType;
    public int Price;
    /// <summary>
    /// Stays empty, never null, when the row has no Items_Json.
    /// </summary>
    public List<ProductItem> specialShopItems = new List<ProductItem>();

    public SpecialShopInfo(SpecialShopCSV csvinfo)
    {
        SpecialShopId = csvinfo.SpecialShopId;
        Type = ItemTableMgr.ParseEnum(csvinfo.Type, SpecialShopTableMgr.SpecialShopType.None);
        Name = csvinfo.Name;
        Description = csvinfo.Description;
        Icon = csvinfo.Icon;
        PriceType = ItemTableMgr.ParseEnum(csvinfo.PriceType, ItemTableMgr.ItemInfo_ItemType.None);
        Price = csvinfo.Price;
        if (csvinfo.Items_Json != null)
        {
            foreach (var item in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.Items_Json))
            {
                specialShopItems.Add(new ProductItem(item));
            }
        }
    }
}
