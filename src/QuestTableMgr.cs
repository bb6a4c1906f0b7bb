/*
 * Loads the quest sheet into a dictionary keyed by quest id. It then serves lookups by id, by type
 * and by episode, and reports which item-gaining goal types apply to a given item. LoadData
 * registers the manager with LoadDataMgr and gives it a callback that rebuilds the table from the
 * parsed rows. BeforehandTranslate then overwrites names and descriptions in place, so it has an
 * effect only once the table is filled.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The quests, by id and in sheet order.
/// </summary>
public partial class QuestTableMgr : MonoSingleton<QuestTableMgr>, ILoadData
{
    private Dictionary<int, QuestInfo> m_QuestTable = new Dictionary<int, QuestInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.Quest, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<QuestCSV>(DataGID.GameDataGID.Quest, delegate (QuestCSV[] infos)
        {
            // A new dictionary replaces the old one, so a reload drops quests no longer in the
            // sheet. When an Id repeats, the later row wins, because the indexer overwrites
            // instead of throwing.
            m_QuestTable = new Dictionary<int, QuestInfo>();
            foreach (QuestCSV kv in infos)
            {
                m_QuestTable[kv.Id] = new QuestInfo(kv);
            }
        });
    }

    /// <summary>
    /// A quest with a translated title (text 0) and description (text 1) takes them.
    /// </summary>
    public void BeforehandTranslate()
    {
        foreach (QuestInfo quest in m_QuestTable.Values)
        {
            string name = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, quest.Id, 0);
            string description = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.QuestDescription, quest.Id, 1);
            // An empty translation keeps the text from the sheet; any other result replaces it.
            quest.Name = name != string.Empty ? name : quest.Name;
            quest.Description = description != string.Empty ? description : quest.Description;
        }
    }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// Null for a quest the sheet lacks.
    /// </summary>
    public QuestInfo GetQuestInfo(int questId)
    {
        QuestInfo info = null;
        m_QuestTable.TryGetValue(questId, out info);
        return info;
    }

    public List<QuestInfo> GetQuestListByType(Quest_Type type)
    {
        // The values are copied into a new list before filtering, so callers get their own list. A
        // type with no quests gives an empty list, never null.
        return new List<QuestInfo>(m_QuestTable.Values).FindAll(quest => quest.Type == type);
    }

    public List<QuestInfo> GetQuestListByEpisode(int episodeId)
    {
        return new List<QuestInfo>(m_QuestTable.Values).FindAll(quest => quest.EpisodeId == episodeId);
    }

    /// <summary>
    /// The goal types of gaining items that a run's pick-up gives.
    /// </summary>
    private static readonly PostconditionType[] m_GainItemTypes = { PostconditionType.AllItemId, PostconditionType.AllGainItem, PostconditionType.OnlyGainItem };

    /// <summary>
    /// The item-gaining goal types of the quests that count this item, or every item (id 0); null
    /// when none does.
    /// </summary>
    public List<PostconditionType> GetPostConditionTypeList(int itemId)
    {
        List<PostconditionType> list = new List<PostconditionType>();
        foreach (QuestInfo quest in m_QuestTable.Values)
        {
            // Example: take quests on item 5 (AllGainItem), on id 0 (OnlyGainItem) and on item 7
            // (AllItemId). itemId 5 yields AllGainItem and OnlyGainItem. Goal types outside
            // m_GainItemTypes are never returned, and each type appears once.
            if ((quest.Postcondition.Id == itemId || quest.Postcondition.Id == 0) && System.Array.IndexOf(m_GainItemTypes, quest.Postcondition.Type) >= 0 && !list.Contains(quest.Postcondition.Type))
            {
                list.Add(quest.Postcondition.Type);
            }
        }
        // Null, not an empty list, when nothing matches, so callers must check for null.
        return list.Count > 0 ? list : null;
    }

    public enum Quest_Type
    {
        None = 0,
        Guide,
        Daily,
        Weekly,
        Event,
        EventBM,
        FaceBookLogin,
    }

    public enum PostconditionType
    {
        None = 0,
        AllItemId,
        AllGainItem,
        OnlyGainItem,
        BringCount_SpecificItem,
        BuyCount_SpecificItem,
        CollectCount_SpringCoin,
        CollectCount_Characters,
        CollectCount_Treasures,
        BuyCharacter,
        BuyBuddy,
        BuyTreasureSlot,
        SelectCharacter,
        EquipTreasure,
        EvolveBubby,
        EvolveCount_Characters,
        EvolveCount_Treasures,
        EnhanceCount_CharacterSkills,
        ChangeNickName,
        EpisodeClear,
        Achieve_Episode,
        StageOpen,
        UpBestScore,
        ReachCount_PlayInGame,
        ReachScore_PlayInGame,
        ReachTime_PlayInGame,
        PlayInGameDayCount,
        ReachCount_Attendance,
        KillCount_Monsters,
        InGameGetGachaBox,
        LimitInAppParchase,
        ShowObtainableItems,
    }
}
