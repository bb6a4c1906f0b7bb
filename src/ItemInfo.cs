/*
 * Copies one item sheet row into typed fields. Enum columns are parsed with None as the fallback,
 * and the list columns are split into arrays or lists. Each of the evolve-by-coin, evolve-by-cash
 * and enhance JSON columns becomes its own list, with one entry per "Items" string. A partial
 * method call sets the in-run item type from the same row.
 */
using System.Collections.Generic;

/// <summary>
/// One item: a currency, character, companion, treasure, material or an in-game object. The
/// ability lists are filled by ItemTableMgr once the ability sheets are in.
/// </summary>
public partial class ItemInfo
{
    public int ItemId;
    public string Name;
    public ItemTableMgr.ItemInfo_ItemType ItemType;
    public string ItemTypeName;
    public int Grade;
    public int Sort;
    public string Icon;
    public string EvloveIcon;
    public string EvolveName;
    public string PrefabName;
    public string Description;
    public ItemTableMgr.OriginalCharacter OriginalCharacterName;
    public ItemTableMgr.CharacterType characterType;
    public float Radius;
    public float InGamePosY;
    public int ScaleSize;
    public int ColliderSize;
    public int PriceItemId;
    public int Price;
    public int CoinPricesApplyEventFactor;
    public int CashPrices;
    public int ExtractsPrices;
    public int LevelLimit;
    public int[] QuestLimit;
    public ItemTableMgr.ItemInfo_ItemType QuestLimitItemType;
    public int QuestLimitItemCount;
    public int EventMark;
    public List<string> CollectMethod;
    /// <summary>
    /// All four lists start empty, so they are never null, even when their columns are null.
    /// </summary>
    public List<WhatNeedToEvolveInfo> ListWhatNeedToEvolve_Coin = new List<WhatNeedToEvolveInfo>();
    public List<WhatNeedToEvolveInfo> ListWhatNeedToEvolve_Cash = new List<WhatNeedToEvolveInfo>();
    public List<WhatNeedToEnhanceInfo> ListWhatNeedToEnhance = new List<WhatNeedToEnhanceInfo>();
    /// <summary>
    /// The constructor never touches this list.
    /// </summary>
    public List<ItemAbilityInfo> ListItemAbility = new List<ItemAbilityInfo>();
    /// <summary>
    /// The abilities that open once the item is evolved.
    /// </summary>
    public List<ItemAbilityInfo> ListTreasureEvolveResult = new List<ItemAbilityInfo>();

    /// <summary>
    /// Sets what the item is in a run (ItemInfo.InGame.cs).
    /// </summary>
    partial void SetInGameItemType(ItemCSV csvinfo);

    public ItemInfo(ItemCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        Name = csvinfo.Name;
        // ParseEnum is given None as its fallback value; the same holds for the other enum columns
        // below.
        ItemType = ItemTableMgr.ParseEnum(csvinfo.ItemType, ItemTableMgr.ItemInfo_ItemType.None);
        ItemTypeName = csvinfo.ItemTypeName;
        Grade = csvinfo.Grade;
        Sort = csvinfo.Sort;
        Icon = csvinfo.Icon;
        EvloveIcon = csvinfo.EvloveIcon;
        EvolveName = csvinfo.EvolveName;
        PrefabName = csvinfo.PrefabName;
        Description = csvinfo.Description;
        OriginalCharacterName = ItemTableMgr.ParseEnum(csvinfo.OriginalCharacterName, ItemTableMgr.OriginalCharacter.None);
        characterType = ItemTableMgr.ParseEnum(csvinfo.CharacterType, ItemTableMgr.CharacterType.None);
        Radius = csvinfo.Radius;
        // Gets the whole CSV row, and runs after Radius is set and before the position and size
        // fields are copied.
        SetInGameItemType(csvinfo);
        InGamePosY = csvinfo.InGamePosY;
        ScaleSize = csvinfo.ScaleSize;
        ColliderSize = csvinfo.ColliderSize;
        PriceItemId = csvinfo.PriceItemId;
        Price = csvinfo.Price;
        // Holds the CoinPrices column as it is; nothing here applies any factor to it.
        CoinPricesApplyEventFactor = csvinfo.CoinPrices;
        CashPrices = csvinfo.CashPrices;
        ExtractsPrices = csvinfo.ExtractsPrices;
        LevelLimit = csvinfo.LevelLimit;
        // The QuestLimit string becomes an int array through ConvertToIntList.
        QuestLimit = TangentFramework.Utils.ConvertToIntList(csvinfo.QuestLimit);
        QuestLimitItemType = ItemTableMgr.ParseEnum(csvinfo.QuestLimitItemType, ItemTableMgr.ItemInfo_ItemType.None);
        QuestLimitItemCount = csvinfo.QuestLimitItemCount;
        EventMark = csvinfo.EventMark;
        // Copied into a new list, so changing it never touches the array ConvertToStrList
        // returned.
        CollectMethod = new List<string>(TangentFramework.Utils.ConvertToStrList(csvinfo.CollectMethod));

        // A null column is skipped, which leaves that list empty. Otherwise each "Items" string
        // from the JSON becomes one entry, in order.
        if (csvinfo.WhatNeedToEvolve_Coin != null)
        {
            foreach (var need in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.WhatNeedToEvolve_Coin))
            {
                ListWhatNeedToEvolve_Coin.Add(new WhatNeedToEvolveInfo(need));
            }
        }
        // Kept apart from the coin list, so the two ways to evolve can need different items.
        if (csvinfo.WhatNeedToEvolve_Cash != null)
        {
            foreach (var need in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.WhatNeedToEvolve_Cash))
            {
                ListWhatNeedToEvolve_Cash.Add(new WhatNeedToEvolveInfo(need));
            }
        }
        if (csvinfo.WhatNeedToEnhance != null)
        {
            foreach (var need in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.WhatNeedToEnhance))
            {
                ListWhatNeedToEnhance.Add(new WhatNeedToEnhanceInfo(need));
            }
        }
    }
}
