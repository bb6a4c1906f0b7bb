/// <summary>
/// Serializable row of episode data: its stages, open condition and rewards, its day and night HP
/// loss rates, and the text and scores shown on the explanation screen. Stage ids, open condition,
/// reward and drop item data stay as raw strings here, without any parsing.
/// </summary>
[System.Serializable]
public class EpisodeCSV {
    public int Id;
    public string Name;
    public string StageIds;
    public string OpenCondition;
    public string BestRewardItem;
    public string DropItem_Json;        //!< CSVアイテム取得率
    public int AchievementMaxCount;     //!< CSVに設定する値
    public int DayReduceHpSpeed;        //!< 昼での1秒間に何パーセント減少か
    public int NightReduceHpSpeed;      //!< 夜での1秒間に何パーセント減少か
    public string Description1; //!< 解説画面に表示する文字列1
    public string Description2; //!< 解説画面に表示する文字列2
    public int CumulativeScore1;    //!< 解説画面に表示するスコアに使用する値1
    public int CumulativeScore2;    //!< 解説画面に表示するスコアに使用する値2
    public int RewardItemId;    //!< 報酬アイテムID
    public int RewardAmount;    //!< 報酬数
    public int ScoreId1;        //!< ScoreTable.ScoreKey
    public int ScoreId2;        //!< ScoreTable.ScoreKey
    public int Recommend1;      //!< 推奨クリアレベル1
    public int Recommend2;      //!< 推奨クリアレベル2
}
