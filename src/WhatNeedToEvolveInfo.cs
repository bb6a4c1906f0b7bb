/// <summary>
/// One thing an item's evolution takes: SourceItemId, ItemValue of them (item 1 is the coin cost,
/// item 2 the cash cost).
/// </summary>
public class WhatNeedToEvolveInfo
{
    public int SourceItemId;
    public int ItemValue;

    /// <summary>
    /// From a JSON entry [source item id, number].
    /// </summary>
    public WhatNeedToEvolveInfo(string[] value)
    {
        SourceItemId = System.Convert.ToInt32(value[0]);
        ItemValue = System.Convert.ToInt32(value[1]);
    }
}
