using ElsarixFramework;

/// <summary>
/// The tutorial the player is on.
/// </summary>
public partial class TutorialTableMgr
{
    /// <summary>
    /// The first tutorial, in sheet order, whose quest the player has not cleared; 0 when all are.
    /// </summary>
    public int GetInProgressTutorialId()
    {
        TutorialInfo info = m_TutorialList.Find(item => !MonoSingleton<PlayerData>.instance.IsClearQuest(item.QuestId));
        return info == null ? 0 : info.QuestId;
    }
}
