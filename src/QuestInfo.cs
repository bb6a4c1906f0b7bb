using System.Collections.Generic;

/// <summary>
/// One quest: its kind, the episode it belongs to (0 for none), its goal and its rewards.
/// </summary>
public class QuestInfo
{
    public int Id;
    public string Name;
    public string Description;
    public QuestTableMgr.Quest_Type Type;
    public int EpisodeId;
    public PostconditionInfo Postcondition = new PostconditionInfo();
    public List<QuestRewardInfo> ListQuestReward = new List<QuestRewardInfo>();
    public string LobbyIcon;
    public string LinkedPopup_LobbyIcon;
    public string SubLinked;

    /// <summary>
    /// The quest is done once Type has happened Value times, counting item or episode Id (0 for
    /// any).
    /// </summary>
    public class PostconditionInfo
    {
        public QuestTableMgr.PostconditionType Type;
        public int Id;
        public long Value;
    }

    public QuestInfo(QuestCSV csvinfo)
    {
        Id = csvinfo.Id;
        Name = csvinfo.Name;
        Description = csvinfo.Description;
        Type = ItemTableMgr.ParseEnum(csvinfo.Type, QuestTableMgr.Quest_Type.None);
        EpisodeId = csvinfo.EpisodeId;
        Postcondition.Type = ItemTableMgr.ParseEnum(csvinfo.PostconditionType, QuestTableMgr.PostconditionType.None);
        Postcondition.Id = csvinfo.PostconditionId;
        Postcondition.Value = csvinfo.PostconditionValue;
        if (csvinfo.Reward_Json != null)
        {
            foreach (var reward in TangentFramework.Utils.ConvertJsonToStringList("Items", csvinfo.Reward_Json))
            {
                ListQuestReward.Add(new QuestRewardInfo(reward));
            }
        }
        LobbyIcon = csvinfo.LobbyIcon;
        LinkedPopup_LobbyIcon = csvinfo.LinkedPopup_LobbyIcon;
        SubLinked = csvinfo.SubLinked;
    }
}
