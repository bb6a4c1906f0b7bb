using ElsarixFramework;

/// <summary>
/// The quests of an episode the player has cleared.
/// </summary>
public partial class QuestTableMgr
{
    /// <summary>
    /// How many of the episode's quests the player has cleared.
    /// </summary>
    public int GetQuestClearCountByEpisode(int episodeId)
    {
        return GetQuestListByEpisode(episodeId).FindAll(quest => MonoSingleton<PlayerData>.instance.IsClearQuest(quest.Id)).Count;
    }
}
