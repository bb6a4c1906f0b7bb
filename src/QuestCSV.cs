/// <summary>
/// One row of the quest sheet: the quest's goal (PostconditionType reached PostconditionValue
/// times for item or episode PostconditionId, 0 for any) and its rewards, a JSON cell such as
/// {"Items":[[1,500],[2,10,0]]} of item id, number and gacha flag.
/// </summary>
[System.Serializable]
public class QuestCSV
{
    public int Id;
    public string Name;
    public string Description;
    public string Type;
    public int EpisodeId;
    public string PostconditionType;
    public int PostconditionId;
    public long PostconditionValue;
    public string Reward_Json;
    public string LobbyIcon;
    public string LinkedPopup_LobbyIcon;
    public string SubLinked;
}
