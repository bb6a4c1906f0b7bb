/// <summary>
/// The price of enhancing an item to EnhanceLevel, in coin or in cash.
/// </summary>
public class WhatNeedToEnhanceInfo
{
    public int EnhanceLevel;
    public ItemTableMgr.ItemInfo_ItemType ItemType;
    public int CoinPrices;
    public int CashPrices;

    /// <summary>
    /// From a JSON entry [enhance level, item type name, coin price, cash price].
    /// </summary>
    public WhatNeedToEnhanceInfo(string[] value)
    {
        EnhanceLevel = System.Convert.ToInt32(value[0]);
        ItemType = ItemTableMgr.ParseEnum(value[1], ItemTableMgr.ItemInfo_ItemType.None);
        CoinPrices = System.Convert.ToInt32(value[2]);
        CashPrices = System.Convert.ToInt32(value[3]);
    }
}
