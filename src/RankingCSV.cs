/// <summary>
/// One row of the ranking reward sheet: the reward of ranks MinValue to MaxValue of a ranking, as
/// {"Items":[[item id, number]]}.
/// </summary>
[System.Serializable]
public class RankingCSV
{
    public string Type;
    public string RewardType;
    public int MinValue;
    public int MaxValue;
    public string Reward_Json;
}
