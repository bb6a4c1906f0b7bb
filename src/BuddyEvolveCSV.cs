/*
 * Turns one serializable buddy evolve data row into a BuddyEvolveInfo. Numeric fields are copied
 * directly, and the two JSON strings for items and chances are expanded into a list of
 * BuddyItemInfo values. Each BuddyItemInfo parses its three ids from strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class BuddyEvolveCSV
{
    public int                  BuddyEvolveStep;
    public string               GainAbilityItemId;
    public string               Chance;
    public int                  EvolvePriceItemId;
    public int                  EvolvePriceValue;
    public int                  EvolveTime;
    public int                  TimePrice;
}

public class BuddyEvolveInfo
{
    public int                                              BuddyEvolveStep;
    /// <summary>
    /// Created at declaration so the constructor can add to it, and stays empty when the row has no
    /// item JSON.
    /// </summary>
    public List<BuddyItemInfo>                              ItemInfoList = new List<BuddyItemInfo>();
    public int                                              EvolvePriceItemId;
    public int                                              EvolvePriceValue;
    public int                                              EvolveTime;
    public int                                              TimePrice;

    public BuddyEvolveInfo(BuddyEvolveCSV csvinfo)
    {
        BuddyEvolveStep = csvinfo.BuddyEvolveStep;
        SetBuddyItemInfo(csvinfo.GainAbilityItemId, csvinfo.Chance);
        EvolvePriceItemId = csvinfo.EvolvePriceItemId;
        EvolvePriceValue = csvinfo.EvolvePriceValue;
        EvolveTime = csvinfo.EvolveTime;
        TimePrice = csvinfo.TimePrice;
    }

    /// <summary>
    /// Entries are read by index: an entry with two or more strings gives BuddyId from [0] and
    /// ItemId from [1] with Chance 0, so {"12","305"} yields BuddyId 12, ItemId 305. A one-string
    /// entry {"7"} takes its chance from the Chances entry at the same index, so {"40"} yields
    /// ItemId 7, Chance 40.
    /// </summary>
    void SetBuddyItemInfo(string itemid, string chance)
    {
        if (!string.IsNullOrEmpty(itemid))
        {
            var item = TangentFramework.Utils.ConvertJsonToStringList("Items", itemid);
            var chanceList = new List<string[]>();
            if (!string.IsNullOrEmpty(chance))
            {
                chanceList = TangentFramework.Utils.ConvertJsonToStringList("Chances", chance);
            }
            if (item.Count > 0)
            {
                for (int i = 0; i < item.Count; i++)
                {
                    if (item[i] != null && item[i].Length > 0)
                    {
                        if (item[i].Length > 1)
                        {
                            ItemInfoList.Add(new BuddyItemInfo(item[i][1], "0",item[i][0]));
                        }
                        else if (!string.IsNullOrEmpty(chance) && chanceList.Count > i && chanceList[i] != null && chanceList[i].Length > 0)
                        {
                            ItemInfoList.Add(new BuddyItemInfo(item[i][0], chanceList[i][0]));
                        }
                    }
                }
            }
        }
    }
}

public struct BuddyItemInfo
{
    public int ItemId;
    public int BuddyId;
    public int Chance;

    /// <summary>
    /// int.TryParse writes 0 to its out field when parsing fails, so any non-numeric id or chance
    /// becomes 0.
    /// </summary>
    public BuddyItemInfo(string id,string chance, string buddyid = "0")
    {
        int.TryParse(buddyid, out BuddyId);
        int.TryParse(id, out ItemId);
        int.TryParse(chance, out Chance);
    }
}
