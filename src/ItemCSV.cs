/// <summary>
/// One row of the item sheet. Enum columns hold member names; QuestLimit and CollectMethod are
/// comma lists; the evolve and enhance columns are JSON cells such as {"Items":[[1,5000],[100001,3]]}.
/// </summary>
[System.Serializable]
public class ItemCSV
{
    public int ItemId;
    public string Name;
    public string ItemType;
    public string ItemTypeName;
    public int Grade;
    public int Sort;
    public string Icon;
    public string EvloveIcon;
    public string EvolveName;
    public string PrefabName;
    public string Description;
    public string OriginalCharacterName;
    public string CharacterType;
    public float Radius;
    public string InGameItemType;
    public string InGameItemSubType;
    public float InGamePosY;
    public int ScaleSize;
    public int ColliderSize;
    public int PriceItemId;
    public int Price;
    public int CoinPrices;
    public int CashPrices;
    public int ExtractsPrices;
    public int LevelLimit;
    public string QuestLimit;
    public string QuestLimitItemType;
    public int QuestLimitItemCount;
    public int EventMark;
    public string CollectMethod;
    public string WhatNeedToEvolve_Coin;
    public string WhatNeedToEvolve_Cash;
    public string WhatNeedToEnhance;
}
