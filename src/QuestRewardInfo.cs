/// <summary>
/// One reward of a quest: Number of item ItemId, or of gacha ItemId when IsGacha is 1.
/// </summary>
public class QuestRewardInfo
{
    public int ItemId;
    public int Number;
    public int IsGacha;

    /// <summary>
    /// From a JSON entry [item id, number, gacha flag]; the flag may be left out.
    /// </summary>
    public QuestRewardInfo(string[] value)
    {
        ItemId = System.Convert.ToInt32(value[0]);
        Number = System.Convert.ToInt32(value[1]);
        IsGacha = value.Length > 2 ? System.Convert.ToInt32(value[2]) : 0;
    }
}
