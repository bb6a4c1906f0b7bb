/*
 * Builds an episode record from one CSV row object. Plain columns are copied as they are, the
 * delimited id columns become int arrays through a framework helper, and the drop item ids are
 * read from a JSON column. All of the logic is in the constructor, which sets every public field
 * once.
 */
using System.Collections.Generic;

public class EpisodeInfo
{
    public int Id;
    public string Name;
    public int[] StageIds;
    public int[] OpenCondition;
    /// <summary>
    /// The list is created here, so it is empty rather than null when the JSON column is null or
    /// gives no usable ids.
    /// </summary>
    public List<int> DropItemList = new List<int>();
    public int[] BestRewardItem;
    public int AchievementMaxCount;
    public int DayReduceHpSpeed;
    public int NightReduceHpSpeed;
    public string Description1;
    public string Description2;
    public int CumulativeScore1;
    public int CumulativeScore2;
    public int RewardItemId;
    public int RewardAmount;
    public int ScoreId1;
    public int ScoreId2;
    public int Recommend1;
    public int Recommend2;

    public EpisodeInfo(EpisodeCSV csvinfo)
    {
        this.Id = csvinfo.Id;
        this.Name = csvinfo.Name;
        this.StageIds = TangentFramework.Utils.ConvertToIntList(csvinfo.StageIds);
        this.BestRewardItem = TangentFramework.Utils.ConvertToIntList(csvinfo.BestRewardItem);
        this.OpenCondition = TangentFramework.Utils.ConvertToIntList(csvinfo.OpenCondition);

        if (csvinfo.DropItem_Json != null)
        {
            // Reads the "Items" entry as a collection of string arrays, and only the first string
            // of each array is used as an item id.
            var jsonItems = TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.DropItem_Json);
            foreach (var jsonItem in jsonItems)
            {
                // Empty arrays, and first values that are not integers, are skipped without error.
                // For example, ["12","3"] adds 12 and ["x"] adds nothing.
                if (jsonItem.Length > 0)
                {
                    int itemId = 0;
                    if (int.TryParse(jsonItem[0], out itemId))
                    {
                        this.DropItemList.Add(itemId);
                    }
                }
            }
        }

        this.AchievementMaxCount = csvinfo.AchievementMaxCount;
        this.DayReduceHpSpeed = csvinfo.DayReduceHpSpeed;
        this.NightReduceHpSpeed = csvinfo.NightReduceHpSpeed;
        this.Description1 = csvinfo.Description1;
        this.Description2 = csvinfo.Description2;
        this.CumulativeScore1 = csvinfo.CumulativeScore1;
        this.CumulativeScore2 = csvinfo.CumulativeScore2;
        this.RewardItemId = csvinfo.RewardItemId;
        this.RewardAmount = csvinfo.RewardAmount;
        this.ScoreId1 = csvinfo.ScoreId1;
        this.ScoreId2 = csvinfo.ScoreId2;
        this.Recommend1 = csvinfo.Recommend1;
        this.Recommend2 = csvinfo.Recommend2;
    }
}
