using System;
using System.Collections;
using ElsarixFramework;
using TangentFramework;
using TangentFramework.HttpNetwork;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A buddy's evolution, from the item inventory's buddy tab ("BuddyUID"): the buddy, its evolve
/// level and skills, and the step of its level (BuddyEvolveTableMgr): its price, its time and the
/// skills it may gain, with their chances. Evolve starts the step; while it runs the time left
/// shows, Finish now ends it for the step's TimePrice in diamonds (free once the time is up) and
/// shows StageEvolveCompleteBuddy, and Cancel stops it. Undo takes an evolved buddy a level back
/// for one item 1001001. Each change answers "Yes", on which the inventory redraws its buddies;
/// Close answers "No".
/// </summary>
public class StageBuddyEvolve : Stage
{
	/// <summary>
	/// The evolution's price item, the special shop's event coin.
	/// </summary>
	const int EventCoinItemId = 18;
	const int DownEvolveItemId = 1001001;

	public Text sp_txt_Title { get; set; }
	public Image sp_img_BuddyIcon { get; set; }
	public Text sp_txt_BuddyName { get; set; }
	public Text sp_txt_Level { get; set; }
	public Text sp_txt_SkillInfo { get; set; }
	public GameObject sp_obj_Step { get; set; }
	public Image sp_img_PriceIcon { get; set; }
	public Text sp_txt_Price { get; set; }
	public Text sp_txt_Time { get; set; }
	public Text sp_txt_Chances { get; set; }
	public Text sp_txt_Max { get; set; }
	public GameObject sp_obj_Evolving { get; set; }
	public Text sp_txt_TimeLeft { get; set; }
	public Text sp_txt_DirectPrice { get; set; }
	public Button sp_btn_Evolve { get; set; }
	public Button sp_btn_Down { get; set; }
	public Text sp_txt_EvolveBtnTitle { get; set; }
	public Text sp_txt_DirectBtnTitle { get; set; }
	public Text sp_txt_CancelBtnTitle { get; set; }
	public Text sp_txt_DownBtnTitle { get; set; }

	private long m_BuddyUID;
	private PlayerData.UserBuddyItem m_Buddy;
	private BuddyEvolveInfo m_Step;

	#region Init
	public override void init()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(15700);
		sp_txt_Max.text = LocalizationMgr.GetMessage(10241);
		sp_txt_EvolveBtnTitle.text = LocalizationMgr.GetMessage(10308);
		sp_txt_DirectBtnTitle.text = LocalizationMgr.GetMessage(15703);
		sp_txt_CancelBtnTitle.text = LocalizationMgr.GetMessage(11206);
		sp_txt_DownBtnTitle.text = LocalizationMgr.GetMessage(15704);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		m_BuddyUID = (long)hash["BuddyUID"];
		Refresh();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	private void Refresh()
	{
		m_Buddy = MonoSingleton<PlayerData>.instance.GetBuddyDataByUID(m_BuddyUID);
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Buddy.ItemId);
		sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
		sp_txt_BuddyName.text = info.Name;
		sp_txt_Level.text = LocalizationMgr.GetMessage(10100, m_Buddy.EvolveLevel);
		sp_txt_SkillInfo.text = SkillText();

		// The step of the buddy's level is the one it takes next, or the one under way.
		m_Step = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep(m_Buddy.EvolveLevel);
		bool isMax = m_Step == null || m_Buddy.EvolveLevel >= (int)PlayerData.BuddyEvolveStep.Evolve01_Level3;
		sp_obj_Step.SetActive(!isMax);
		sp_txt_Max.gameObject.SetActive(isMax);
		if (!isMax)
		{
			sp_img_PriceIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Step.EvolvePriceItemId).Icon);
			sp_txt_Price.text = string.Format("{0:#,##0}", m_Step.EvolvePriceValue);
			sp_txt_Time.text = LocalizationMgr.GetMessage(15701, TimeText(TimeSpan.FromMinutes(m_Step.EvolveTime)));
			sp_txt_Chances.text = string.Empty;
			// Rows naming a buddy are the skill a bought buddy starts with; the others are drawn.
			foreach (BuddyItemInfo gain in m_Step.ItemInfoList)
			{
				if (gain.BuddyId == 0)
					sp_txt_Chances.text += string.Format("{0} {1}%\n", AbilityName(gain.ItemId), gain.Chance);
			}
		}
		sp_btn_Evolve.gameObject.SetActive(!isMax && !m_Buddy.isEvolve);
		sp_obj_Evolving.SetActive(m_Buddy.isEvolve);
		sp_btn_Down.gameObject.SetActive(!m_Buddy.isEvolve && m_Buddy.EvolveLevel > 0);
		loop();
	}

	/// <summary>
	/// The skill of each level, as StageEvolveCompleteBuddy writes them; a level the buddy has not
	/// reached, or is still evolving to, is locked.
	/// </summary>
	private string SkillText()
	{
		int[] abilities = { m_Buddy.Level0_AbilityID, m_Buddy.Level1_AbilityID, m_Buddy.Level2_AbilityID, m_Buddy.Level3_AbilityID };
		string text = string.Empty;
		for (int level = 0; level < abilities.Length; level++)
		{
			ItemInfo abilityItem = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilities[level]);
			string skill = LocalizationMgr.GetMessage(11348);
			if (abilityItem != null && abilityItem.ListItemAbility.Count > 0 && level <= m_Buddy.EvolveLevel)
			{
				ItemAbilityValueInfo value = abilityItem.ListItemAbility[0].GetAbilityValueInfo();
				skill = string.Format("{0} +{1} %", abilityItem.ListItemAbility[0].Ability.Name, value.UseAblePercent == 1 ? Utils.RoundValue(value.Value2 * 0.01f, 3) : value.Value2);
			}
			text += (level == 0 ? LocalizationMgr.GetMessage(11340) + " : " + skill : LocalizationMgr.GetMessage(level >= 3 ? 11339 : 11318, level, skill)) + "\n";
		}
		return text;
	}

	private static string AbilityName(int abilityItemId)
	{
		ItemInfo abilityItem = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityItemId);
		return abilityItem.ListItemAbility.Count > 0 ? abilityItem.ListItemAbility[0].Ability.Name : abilityItem.Name;
	}

	private static string TimeText(TimeSpan time)
	{
		return time.TotalHours >= 1 ? LocalizationMgr.GetMessage(10609, (int)time.TotalHours, time.Minutes) : LocalizationMgr.GetMessage(10611, time.Minutes, time.Seconds);
	}

	/// <summary>
	/// The evolution ends Evolve_time minutes after Evolve_sDate, as the inventory counts it.
	/// </summary>
	private TimeSpan TimeLeft()
	{
		TimeSpan left = m_Buddy.Evolve_sDate.AddMinutes(m_Buddy.Evolve_time) - DateTime.Now;
		return left > TimeSpan.Zero ? left : TimeSpan.Zero;
	}
	#endregion

	#region Loop
	public override void loop()
	{
		if (m_Buddy == null || !m_Buddy.isEvolve)
			return;
		TimeSpan left = TimeLeft();
		sp_txt_TimeLeft.text = LocalizationMgr.GetMessage(15702, TimeText(left));
		sp_txt_DirectPrice.text = (left > TimeSpan.Zero ? m_Step.TimePrice : 0).ToString();
	}
	#endregion

	#region Event
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Close":
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				if (PopupCallback != null)
					PopupCallback("No");
				break;

			case "sp_btn_Evolve":
				if (Held(m_Step.EvolvePriceItemId) < m_Step.EvolvePriceValue)
					NotEnough(m_Step.EvolvePriceItemId);
				else
					MonoSingleton<PlayerDataMgr>.instance.EvolveBuddy(m_BuddyUID, Changed);
				break;

			case "sp_btn_Direct":
				if (TimeLeft() > TimeSpan.Zero && MonoSingleton<PlayerData>.instance.Cash < m_Step.TimePrice)
				{
					// Short of diamonds: Yes opens the diamond shop, as the evolve screens do.
					StageEnhanceTreasure.OfferShop(ItemTableMgr.ItemInfo_ItemType.Cash, () => { });
					break;
				}
				MonoSingleton<PlayerDataMgr>.instance.DirectEvolveBuddy(m_BuddyUID, (Packet p, bool success) =>
				{
					Changed(p, success);
					if (success)
						MonoSingleton<StageMgr>.instance.OpenPopup("StageEvolveCompleteBuddy", Hash("Info", ((CustomNetwork.BuddyEvolveInfo)p).buddy_info[0]), (string str) => { });
				});
				break;

			case "sp_btn_Cancel":
				MonoSingleton<PlayerDataMgr>.instance.CancelEvolveBuddy(m_BuddyUID, Changed);
				break;

			case "sp_btn_Down":
				if (Held(DownEvolveItemId) < 1)
					NotEnough(DownEvolveItemId);
				else
					MonoSingleton<PlayerDataMgr>.instance.DownEvolveBuddy(m_BuddyUID, Changed);
				break;
		}
	}

	private void Changed(Packet p, bool success)
	{
		if (!success)
			return;
		Refresh();
		if (PopupCallback != null)
			PopupCallback("Yes");
	}

	/// <summary>
	/// What the player holds of an item a price names; the event coin is counted apart, as the
	/// special shop counts it.
	/// </summary>
	private static long Held(int itemId)
	{
		if (itemId == EventCoinItemId)
			return MonoSingleton<PlayerData>.instance.m_evnetCoin;
		PlayerData.UserItem item = MonoSingleton<PlayerData>.instance.GetUserItem(itemId);
		return item == null ? 0 : item.Number;
	}

	private static void NotEnough(int itemId)
	{
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50044, MonoSingleton<ItemTableMgr>.instance.GetItemData(itemId).Name)), (string str) => { });
	}
	#endregion
}
