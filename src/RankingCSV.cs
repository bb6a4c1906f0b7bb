/// <summary>
/// One row of the ranking reward sheet: the reward of rank MinValue of a ranking, as
/// {"Items":[[item id, number]]}.
/// </summary>
[System.Serializable]
public class RankingCSV
{
    public string Type;
    public string RewardType;
    public int MinValue;
    public string Reward_Json;
}
