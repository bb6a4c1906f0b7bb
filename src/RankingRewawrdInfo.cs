/// <summary>
/// One reward of a ranking: Number of item ItemId.
/// </summary>
public class RankingRewawrdInfo
{
    public int ItemId;
    public int Number;

    /// <summary>
    /// From a JSON entry [item id, number].
    /// </summary>
    public RankingRewawrdInfo(string[] value)
    {
        ItemId = System.Convert.ToInt32(value[0]);
        Number = System.Convert.ToInt32(value[1]);
    }
}
