/// <summary>
/// Maps a daily quest row to a real date and an int array of quest ids.
/// </summary>
[System.Serializable]
public class DailyQuestCSV {
    public int Id;
    public string Date;
    public string QuestIds;

}

public class DailyQuestInfo
{
    public int Id;
    public System.DateTime Date;
    public int[] QuestIds;

    public DailyQuestInfo(DailyQuestCSV csvinfo)
    {
        Id = csvinfo.Id;
        // Convert.ToDateTime uses the current culture and throws on unparseable text.
        Date = System.Convert.ToDateTime(csvinfo.Date);
        QuestIds = TangentFramework.Utils.ConvertToIntList(csvinfo.QuestIds);
    }
}
