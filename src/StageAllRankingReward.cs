using System;
using System.Collections;
using System.Collections.Generic;
using CustomNetwork;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The rewards of the previous rankings that the player has not taken yet: each one is shown in
/// StagePopupRankingReward, the first first. Collecting takes them all on the server, and the
/// popup closes answering "Yes"; closing the reward answers "No". With none left it answers "No".
/// </summary>
public class StageAllRankingReward : Stage
{
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		List<PrevRankingReward> rewards = MonoSingleton<PlayerData>.instance.GetPrevRankingAllList();
		if (rewards.Count == 0)
		{
			Answer("No");
			return;
		}
		MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupRankingReward", UTIL.Hash("rewardinfolist", rewards[0]), (str) =>
		{
			if (str != "Yes")
			{
				Answer("No");
				return;
			}
			MonoSingleton<PlayerDataMgr>.instance.SendRankingRewardAll((p, success) =>
			{
				if (!success)
					return;
				rewards.Clear();
				Answer("Yes");
			});
		}, false);
	}

	private void Answer(string answer)
	{
		MonoSingleton<StageMgr>.instance.CloseCurPopup();
		if (PopupCallback != null)
			PopupCallback(answer);
	}
}
