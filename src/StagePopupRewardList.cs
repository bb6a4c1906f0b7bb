using System;
using System.Collections;
using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the collected mails ("Type", a list of PlayerData.UserMail) gave: a line for each gift,
/// its item's name and number. Button_OK closes it and answers "No".
/// </summary>
public class StagePopupRewardList : Stage
{
	public Text sp_txt_RewardList { get; set; }

	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		List<string> lines = new List<string>();
		foreach (PlayerData.UserMail mail in (List<PlayerData.UserMail>)hash["Type"])
		{
			foreach (PlayerData.UserItem gift in mail.giftList)
			{
				ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(gift.ItemId);
				lines.Add(((info != null) ? info.Name : gift.ItemId.ToString()) + " X " + gift.Number);
			}
		}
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
				PopupCallback("No");
		}
	}
}
