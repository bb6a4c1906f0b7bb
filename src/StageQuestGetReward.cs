using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The rewards a quest ("QuestInfo") gave when they were taken: its name, and a line for each
/// reward, its item's (or gacha's) name and number. Button_OK closes it and answers "Yes".
/// </summary>
public class StageQuestGetReward : Stage
{
	public Text sp_txt_QuestName { get; set; }
	public Text sp_txt_RewardList { get; set; }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		QuestInfo quest = (QuestInfo)hash["QuestInfo"];
		List<string> lines = new List<string>();
		foreach (QuestRewardInfo reward in quest.ListQuestReward)
		{
			string name = (reward.IsGacha == 1) ? MonoSingleton<GachaTableMgr>.instance.GetGachaInfo(reward.ItemId).Name
				: MonoSingleton<ItemTableMgr>.instance.GetItemData(reward.ItemId).Name;
			lines.Add(name + " X " + reward.Number);
		}
		sp_txt_QuestName.text = quest.Name;
		sp_txt_RewardList.text = string.Join("\n", lines);
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		if (go.name == "Button_OK")
		{
			MonoSingleton<StageMgr>.instance.CloseCurPopup();
			if (PopupCallback != null)
				PopupCallback("Yes");
		}
	}
}
