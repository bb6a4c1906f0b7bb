/*
 * Loads the tutorial sheet into a list of step records, translates their texts, and finds a step
 * by quest id and step number. LoadData registers the manager with LoadDataMgr and requests the
 * sheet. The callback builds the list row by row, so lookups made before it runs see an empty
 * list. BeforehandTranslate has to run after the list is filled, and only once, because it
 * overwrites each Text with the translated message.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The tutorials: each is a quest, played step by step.
/// </summary>
public partial class TutorialTableMgr : MonoSingleton<TutorialTableMgr>, ILoadData
{
    private List<TutorialInfo> m_TutorialList = new List<TutorialInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Tutorial, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<TutorialCSV>(DataGID.GameDataGID.Tutorial, delegate (TutorialCSV[] infos)
        {
            // A new list is built rather than the old one cleared, so a reload replaces every
            // earlier step.
            m_TutorialList = new List<TutorialInfo>();
            foreach (TutorialCSV kv in infos)
            {
                m_TutorialList.Add(new TutorialInfo(kv));
            }
        });
    }

    /// <summary>
    /// A step's text is the number of its message, read in the language chosen.
    /// </summary>
    public void BeforehandTranslate()
    {
        foreach (TutorialInfo info in m_TutorialList)
        {
            if (!string.IsNullOrEmpty(info.Text))
                info.Text = LocalizationMgr.GetMessage(int.Parse(info.Text));
        }
    }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// Null past the tutorial's last step.
    /// </summary>
    public TutorialInfo GetTutorialInfo(int questId, int step)
    {
        // Find returns the first match in sheet order, so of two rows with the same quest and
        // step, only the first is ever returned.
        return m_TutorialList.Find(info => info.QuestId == questId && info.Step == step);
    }

    public enum ActionType
    {
        /// <summary>
        /// None is also the value TutorialInfo passes as the default when parsing a row's Action or
        /// Pause text.
        /// </summary>
        None = 0,
        ClickScreen,
        WaitForSeconds,
        WaitForListenerEvent,
        GoToInGameTutorial,
    }

    public enum PauseType
    {
        None = 0,
        Pause,
        UnPause,
    }

    /// <summary>
    /// The listener events a step can wait for.
    /// </summary>
    public static class eWaitingListenerEvent
    {
        public const string InGameObjectEvent = "InGameObjectEvent";
        public const string DropInBattlePortal = "DropInBattlePortal";
        public const string KillMonster = "KillMonster";
        public const string DropInChasePortal = "DropInChasePortal";
        public const string InGameInputEvent = "InGameInputEvent";
        public const string OutCameTutorialStart = "OutCameTutorialStart";
        public const string TutorialBtnClick = "TutorialBtnClick";
        public const string CharacterSkillLevelUp = "CharacterSkillLevelUp";
        public const string TutorialGachaBtnClick = "TutorialGachaBtnClick";
        public const string OutGameShopOpenClick = "OutGameShopOpenClick";
        public const string GuideQuestOpen = "GuideQuestOpen";
    }
}
