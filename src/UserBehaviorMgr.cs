using System;
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// Turns the player's actions into quest progress. Each open quest has a behaviour whose number is
/// its progress; an action of the quest's type on its item (or on any item when the quest's item is
/// 0) moves it on, and the changed quests are sent to the server.
/// </summary>
public class UserBehaviorMgr : MonoSingleton<UserBehaviorMgr>
{
	/// <summary>
	/// These types give the value reached, so a quest keeps the largest one; every other type adds
	/// up.
	/// </summary>
	private static readonly QuestTableMgr.PostconditionType[] m_ReachTypes = new QuestTableMgr.PostconditionType[]
	{
		QuestTableMgr.PostconditionType.ReachScore_PlayInGame,
		QuestTableMgr.PostconditionType.ReachTime_PlayInGame,
		QuestTableMgr.PostconditionType.ReachCount_Attendance,
		QuestTableMgr.PostconditionType.SelectCharacter,
	};

	/// <summary>
	/// The open quests' behaviours by quest id.
	/// </summary>
	private Dictionary<int, UserBehavior> m_DicUserBehavior = new Dictionary<int, UserBehavior>();

	/// <summary>
	/// Sets a quest's behaviour from the player's progress on it.
	/// </summary>
	public void SetUserBehaviorData(PlayerData.UserQuest quest)
	{
		QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(quest.QuestId);
		if (info == null)
		{
			m_DicUserBehavior.Remove(quest.QuestId);
			return;
		}

		m_DicUserBehavior[quest.QuestId] = new UserBehavior(info.Postcondition.Type, quest.QuestId, info.Postcondition.Id, quest.Value);
	}

	public UserBehavior GetUserBehaviorData(int questId)
	{
		refreshUserBehaviors();
		UserBehavior behavior = null;
		m_DicUserBehavior.TryGetValue(questId, out behavior);
		return behavior;
	}

	/// <summary>
	/// The behaviours that a run's action moves on (the run's quest popups ask).
	/// </summary>
	public List<UserBehavior> GetListUserBehaviorByType(QuestTableMgr.PostconditionType type, int itemId)
	{
		refreshUserBehaviors();
		return findInGameUserBehaviors(type, itemId);
	}

	/// <summary>
	/// An action out of the run. name is the opened stage, for StageOpen quests.
	/// </summary>
	public void OnOutGameUserBehavior(QuestTableMgr.PostconditionType type, long number, int itemId = 0, string name = "", bool IsActiveLoading = false)
	{
		refreshUserBehaviors();
		List<UserBehavior> updateList = new List<UserBehavior>();
		foreach (UserBehavior behavior in findUserBehaviors(type, itemId))
		{
			if (applyBehavior(behavior, itemId, number, true, name))
				updateList.Add(behavior);
		}

		sendUpdateQuest(updateList, IsActiveLoading);
	}

	/// <summary>
	/// The actions gathered in a run, sent once at its end.
	/// </summary>
	public void OnInGameUserBehavior(List<UserBehavior> gainedList)
	{
		refreshUserBehaviors();
		List<UserBehavior> updateList = new List<UserBehavior>();
		foreach (UserBehavior gained in gainedList)
		{
			foreach (UserBehavior behavior in findInGameUserBehaviors(gained.m_BehaviorType, gained.m_ItemId))
			{
				if (applyBehavior(behavior, gained.m_ItemId, gained.m_Number, false, string.Empty) && !updateList.Contains(behavior))
					updateList.Add(behavior);
			}
		}

		sendUpdateQuest(updateList, false);
	}

	/// <summary>
	/// Sends the quest as reached its target, whatever its progress.
	/// </summary>
	public void ImmediatelyCompleteUserBehavior(int questId, Action<bool> callback)
	{
		QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(questId);
		List<UserBehavior> updateList = new List<UserBehavior>();
		updateList.Add(new UserBehavior(info.Postcondition.Type, info.Id, info.Postcondition.Id, info.Postcondition.Value));

		MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(updateList, (TangentFramework.HttpNetwork.Packet p, bool success) =>
		{
			if (callback != null)
				callback(success);
		});
	}

	/// <summary>
	/// Takes every quest of the table, with the player's progress on it (0 before any).
	/// </summary>
	private void refreshUserBehaviors()
	{
		m_DicUserBehavior.Clear();
		foreach (QuestTableMgr.Quest_Type questType in Enum.GetValues(typeof(QuestTableMgr.Quest_Type)))
		{
			foreach (QuestInfo info in MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(questType))
			{
				PlayerData.UserQuest quest = MonoSingleton<PlayerData>.instance.GetQuestData(info.Id);
				m_DicUserBehavior[info.Id] = new UserBehavior(info.Postcondition.Type, info.Id, info.Postcondition.Id, (quest != null) ? quest.Value : 0);
			}
		}
	}

	private List<UserBehavior> findUserBehaviors(QuestTableMgr.PostconditionType type, int itemId)
	{
		List<UserBehavior> list = new List<UserBehavior>();
		foreach (UserBehavior behavior in m_DicUserBehavior.Values)
		{
			if (behavior.m_BehaviorType == type && (behavior.m_ItemId == 0 || behavior.m_ItemId == itemId))
				list.Add(behavior);
		}
		return list;
	}

	/// <summary>
	/// A run counts toward the quests of no episode and of the episode being run only, so that
	/// reaching one episode's goal (Achieve_Episode) does not meet another's.
	/// </summary>
	private List<UserBehavior> findInGameUserBehaviors(QuestTableMgr.PostconditionType type, int itemId)
	{
		return findUserBehaviors(type, itemId).FindAll(behavior =>
		{
			int episodeId = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId).EpisodeId;
			return episodeId == 0 || episodeId == MonoSingleton<PlayerData>.instance.CurEpisodeID;
		});
	}

	/// <summary>
	/// Moves the quest on by the action, up to its target. False when nothing changed: the quest
	/// is not open or was rewarded, was done, or is a StageOpen quest of another stage.
	/// </summary>
	private bool applyBehavior(UserBehavior behavior, int itemId, long number, bool isOutGame, string name)
	{
		QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(behavior.m_QuestId);
		if (!MonoSingleton<PlayerData>.instance.CheckUpdateQuest(behavior, itemId, number, isOutGame, string.Empty))
			return false;
		if (behavior.m_BehaviorType == QuestTableMgr.PostconditionType.StageOpen && info.LinkedPopup_LobbyIcon != name)
			return false;

		long value = (Array.IndexOf(m_ReachTypes, behavior.m_BehaviorType) >= 0) ? Math.Max(behavior.m_Number, number) : behavior.m_Number + number;
		value = Math.Min(value, info.Postcondition.Value);
		if (value <= behavior.m_Number)
			return false;

		behavior.m_Number = value;
		return true;
	}

	private void sendUpdateQuest(List<UserBehavior> updateList, bool IsActiveLoading)
	{
		if (updateList.Count == 0)
			return;

		MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(updateList, (TangentFramework.HttpNetwork.Packet p, bool success) =>
		{
		}, IsActiveLoading);
	}
}
