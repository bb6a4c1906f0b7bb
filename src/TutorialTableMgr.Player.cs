using ElsarixFramework;

/// <summary>
/// The tutorial the player is on.
/// </summary>
public partial class TutorialTableMgr
{
    /// <summary>
    /// The first tutorial, in sheet order, whose quest the player has neither cleared nor completed
    /// (as the tutorial's end completes it); 0 when all are.
    /// </summary>
    public int GetInProgressTutorialId()
    {
        PlayerData data = MonoSingleton<PlayerData>.instance;
        TutorialInfo info = m_TutorialList.Find(item => !data.IsClearQuest(item.QuestId) && !data.IsCompleteAbleQuest(item.QuestId));
        return info == null ? 0 : info.QuestId;
    }
}
