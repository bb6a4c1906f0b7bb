/// <summary>
/// One player action that quests count: its postcondition type, the item it concerns and a number.
/// A quest's own behaviour also carries the quest id, and its number is then the quest's progress.
/// </summary>
public class UserBehavior
{
	public QuestTableMgr.PostconditionType m_BehaviorType;
	public int m_QuestId;
	public int m_ItemId;
	public long m_Number;
	public long m_eventUID;

	public UserBehavior(QuestTableMgr.PostconditionType behaviorType, int itemId, long number)
		: this(behaviorType, 0, itemId, number)
	{
	}

	public UserBehavior(QuestTableMgr.PostconditionType behaviorType, int questId, int itemId, long number)
	{
		m_BehaviorType = behaviorType;
		m_QuestId = questId;
		m_ItemId = itemId;
		m_Number = number;
	}
}
