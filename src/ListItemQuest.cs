using System;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the quest list: the quest's name and description, the player's progress against its
/// goal, up to two rewards, and its state: locked until its episode opens, Go while unfinished
/// (where the quest links a screen, or an Event quest's event a page), Get reward once done,
/// Complete once the reward was taken. The buttons go to StageQuest.
/// </summary>
public class ListItemQuest : ListItem
{
	public Text sp_txt_QuestName { get; set; }
	public Text sp_txt_Description { get; set; }
	public Text sp_txt_Progress { get; set; }
	public Image sp_img_Gage { get; set; }
	public Image sp_img_Reward1 { get; set; }
	public Text sp_txt_RewardText1 { get; set; }
	public Image sp_img_Reward2 { get; set; }
	public Text sp_txt_RewardText2 { get; set; }
	public Button sp_btn_Move { get; set; }
	public Text sp_txt_MoveBtnTitle { get; set; }
	public Button sp_btn_Reward { get; set; }
	public Text sp_txt_RewardBtnTitle { get; set; }
	public GameObject sp_obj_Complete { get; set; }
	public Text sp_txt_CompleteTitle { get; set; }
	public GameObject sp_obj_Lock { get; set; }
	public Text sp_txt_Lock { get; set; }

	private QuestInfo m_Quest;
	private QuestEventInfo m_Event;

	public override void init()
	{
		sp_txt_MoveBtnTitle.text = LocalizationMgr.GetMessage(12103);
		sp_txt_RewardBtnTitle.text = LocalizationMgr.GetMessage(12104);
		sp_txt_CompleteTitle.text = LocalizationMgr.GetMessage(12106);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "sp_btn_Move":
				if (StageQuest.m_MoveQuest_Handler != null)
					StageQuest.m_MoveQuest_Handler(m_Quest, m_Event);
				break;
			case "sp_btn_Reward":
				if (StageQuest.m_GetReward_Handler != null)
					StageQuest.m_GetReward_Handler(m_Quest, m_Event);
				break;
		}
	}

	/// <summary>
	/// userQuest is null while the player has no progress on the quest; eventInfo is the event an
	/// event quest runs in.
	/// </summary>
	public void SetQuest(QuestInfo info, PlayerData.UserQuest userQuest, QuestEventInfo eventInfo)
	{
		m_Quest = info;
		m_Event = eventInfo;

		long value = (userQuest == null) ? 0 : Math.Min(userQuest.Value, info.Postcondition.Value);
		sp_txt_QuestName.text = info.Name;
		sp_txt_Description.text = info.Description;
		sp_txt_Progress.text = LocalizationMgr.GetMessage(10607, value, info.Postcondition.Value);
		sp_img_Gage.fillAmount = (float)value / info.Postcondition.Value;
		SetReward(sp_img_Reward1, sp_txt_RewardText1, (info.ListQuestReward.Count > 0) ? info.ListQuestReward[0] : null);
		SetReward(sp_img_Reward2, sp_txt_RewardText2, (info.ListQuestReward.Count > 1) ? info.ListQuestReward[1] : null);

		bool open = MonoSingleton<PlayerData>.instance.CheckOpenLimit(info.Id);
		bool taken = MonoSingleton<PlayerData>.instance.IsClearQuest(info.Id);
		bool done = MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(info.Id);
		bool linked = !string.IsNullOrEmpty(info.LinkedPopup_LobbyIcon) || (eventInfo != null && info.Type == QuestTableMgr.Quest_Type.Event && !string.IsNullOrEmpty(eventInfo.LinkURL));
		sp_obj_Lock.SetActive(!open);
		sp_txt_Lock.text = LocalizationMgr.GetMessage(15505, info.EpisodeId - 1);
		sp_obj_Complete.SetActive(open && taken);
		sp_btn_Reward.gameObject.SetActive(open && done);
		sp_btn_Move.gameObject.SetActive(open && !taken && !done && linked);
	}

	/// <summary>
	/// An item's icon and number, or a gacha's; no reward hides the slot.
	/// </summary>
	private void SetReward(Image icon, Text number, QuestRewardInfo reward)
	{
		icon.gameObject.SetActive(reward != null);
		if (reward == null)
			return;
		icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite((reward.IsGacha == 1) ? MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(reward.ItemId).Icon
			: MonoSingleton<ItemTableMgr>.instance.GetItemData(reward.ItemId).Icon);
		number.text = reward.Number.ToString();
	}
}
