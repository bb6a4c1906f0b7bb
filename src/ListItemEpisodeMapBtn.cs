/*
 * Drives a single episode button on the map. init registers it as a listener, takes an unlock
 * effect from the trial-mode manager or the lobby, and disables the three map animators.
 * SetEpisodeButton has to run before activation: it stores the EpisodeInfo, picks which of the
 * plain, Gold, BMO or special variants is shown, and builds the unlock event name.
 * OnListItemActivated then computes the lock state, the selection marker and the special-map
 * state. HandleEvent reacts to unlock, reward refresh and selection events. OnBtnClickEvent routes
 * clicks by GameObject name to episode selection, the claim for quest 20661, or the special map.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ElsarixFramework;

public class ListItemEpisodeMapBtn : ListItem, IListener
{
	public GameObject sp_obj_Button_Episode
	{
		get;
		set;
	}

	public GameObject sp_obj_lock
	{
		get;
		set;
	}

	public Text sp_txt_EpisodeNum
	{
		get;
		set;
	}

	public GameObject sp_obj_RewardItem
	{
		get;
		set;
	}

	public GameObject sp_obj_ButtonEpisode_G
	{
		get;
		set;
	}

	public GameObject sp_obj_lockGold
	{
		get;
		set;
	}

	public GameObject sp_obj_goldFx
	{
		get;
		set;
	}

	public GameObject sp_obj_RewardAlarm
	{
		get;
		set;
	}

	public Text sp_txt_EpisodeGold
	{
		get;
		set;
	}

	public GameObject sp_obj_Button_Episode_select
	{
		get;
		set;
	}

	public Image sp_img_ArrowcharIcon
	{
		get;
		set;
	}

	public GameObject sp_obj_ButtonEpisode_BMO
	{
		get;
		set;
	}

	public GameObject sp_obj_lockBMO
	{
		get;
		set;
	}

	public GameObject sp_obj_bmoFx
	{
		get;
		set;
	}

	public Text sp_txt_EpisodeBMO
	{
		get;
		set;
	}

	public GameObject sp_obj_ButtonEpisode_Special
	{
		get;
		set;
	}

	public GameObject sp_obj_SpecialFx
	{
		get;
		set;
	}

	/// <summary>
	/// Set by SetEpisodeButton. SetSpecialMap can move it forward to the next episode.
	/// </summary>
	private EpisodeInfo m_ItemInfo;

	/// <summary>
	/// isGoldMap and isBMOMap are only ever set to true, except in trial mode where
	/// SetEpisodeButton clears them. Once set, they stay true across later SetEpisodeButton calls.
	/// </summary>
	private bool isGoldMap;

	private GameObject unlockEffect;

	private Animator goldMapAnim;

	/// <summary>
	/// Empty until SetEpisodeButton runs. After that it is "clearEpisodeUnLock" plus the Id, so Id
	/// 12 gives "clearEpisodeUnLock12".
	/// </summary>
	private string unlockEventName = string.Empty;

	private bool isBMOMap;

	private Animator bmoMapAnim;

	private Animator specialMapAnim;

	private bool m_specialMap;

	private GameObject m_CommonEffect;

	private GameObject commoneffectParent;

	/// <summary>
	/// The animators stay disabled until SetLock decides the lock state. The unlock effect is taken
	/// from the trial-mode manager in trial mode and from StageLobby otherwise.
	/// </summary>
	public override void init()
	{
		base.init();
		MonoSingleton<ListenerManager>.instance.AddListener(this);
		if (GameDefine.offlineModeWithoutSelectButton)
		{
			this.unlockEffect = MonoSingleton<TrialModeManager>.instance.GetEffect_NeedToCommonEffect_Handler("FX_map_unlock", base.transform.position, Vector3.one);
		}
		else
		{
			this.unlockEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_map_unlock", base.transform.position, Vector3.one);
		}
		this.goldMapAnim = this.sp_obj_ButtonEpisode_G.GetComponent<Animator>();
		if (this.goldMapAnim != null)
		{
			this.goldMapAnim.enabled = false;
		}
		this.bmoMapAnim = this.sp_obj_ButtonEpisode_BMO.GetComponent<Animator>();
		if (this.bmoMapAnim != null)
		{
			this.bmoMapAnim.enabled = false;
		}
		this.specialMapAnim = this.sp_obj_ButtonEpisode_Special.GetComponent<Animator>();
		if (this.specialMapAnim != null)
		{
			this.specialMapAnim.enabled = false;
		}
	}

	/// <summary>
	/// Returns true for every event. The unlock branch turns the effect off before turning it on
	/// again, so it restarts at the button's current position even if it is already playing.
	/// </summary>
	bool IListener.HandleEvent(string eventName, object data)
	{
		if (eventName == this.unlockEventName)
		{
			if (!this.m_specialMap)
			{
				this.sp_obj_lock.SetActive(false);
				if (this.unlockEffect.activeSelf)
				{
					this.unlockEffect.SetActive(false);
				}
				this.unlockEffect.transform.position = base.transform.position;
				this.unlockEffect.SetActive(true);
			}
			if (this.m_specialMap)
			{
				this.sp_obj_ButtonEpisode_Special.SetActive(true);
			}
		}
		// Refreshes the reward marker only on the Id 7 button, outside trial mode, after quest
		// 20661 changes state.
		if (eventName == "RefreshRewardItem" && !GameDefine.offlineModeWithoutSelectButton && this.m_ItemInfo.Id == 7)
		{
			if (MonoSingleton<PlayerData>.instance.IsClearQuest(20661))
			{
				this.sp_obj_RewardItem.SetActive(false);
			}
			else
			{
				this.sp_obj_RewardItem.SetActive(true);
			}
		}
		if (eventName == "SelectPointRefresh")
		{
			this.SetSelectPoint();
		}
		return true;
	}

	/// <summary>
	/// The isSpecialMap parameter is reset locally in trial mode, while m_specialMap keeps the
	/// value passed in.
	/// </summary>
	public void SetEpisodeButton(EpisodeInfo info, bool isSpecialMap = false)
	{
		this.m_ItemInfo = info;
		this.m_specialMap = isSpecialMap;
		this.sp_txt_EpisodeNum.text = this.m_ItemInfo.Id.ToString();
		if (!GameDefine.offlineModeWithoutSelectButton)
		{
			if (this.m_ItemInfo.Id == EpisodeTableMgr.GoldMapID)
			{
				this.isGoldMap = true;
			}
			if (this.m_ItemInfo.Id == EpisodeTableMgr.BMOMapID)
			{
				this.isBMOMap = true;
			}
			// Episode 7 shows the reward item until quest 20661 is cleared. The alarm also appears
			// when the quest can be completed. Every other Id hides the reward item.
			if (this.m_ItemInfo.Id == 7)
			{
				if (MonoSingleton<PlayerData>.instance.IsClearQuest(20661))
				{
					this.sp_obj_RewardItem.SetActive(false);
				}
				else
				{
					this.sp_obj_RewardItem.SetActive(true);
					if (MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(20661))
					{
						this.sp_obj_RewardAlarm.SetActive(true);
					}
				}
			}
			else
			{
				this.sp_obj_RewardItem.SetActive(false);
			}
		}
		if (GameDefine.offlineModeWithoutSelectButton)
		{
			this.isGoldMap = false;
			this.isBMOMap = false;
			isSpecialMap = false;
			this.sp_obj_RewardItem.SetActive(false);
		}
		// At most one variant is visible. Example: a Gold Id that is not special shows only
		// sp_obj_ButtonEpisode_G. The special variant also requires the event flag and a config
		// value of 1.
		this.sp_obj_Button_Episode.SetActive(!this.isGoldMap && !this.isBMOMap && !isSpecialMap);
		this.sp_obj_ButtonEpisode_G.SetActive(this.isGoldMap && !this.isBMOMap && !isSpecialMap);
		this.sp_obj_ButtonEpisode_BMO.SetActive(!this.isGoldMap && this.isBMOMap && !isSpecialMap);
		this.sp_obj_ButtonEpisode_Special.SetActive(!this.isGoldMap && !this.isBMOMap && isSpecialMap && MonoSingleton<PlayerData>.instance.m_IsSpecialShopEvent && MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseSpecialEventMapIcon") == 1);
		if (this.isGoldMap)
		{
			this.sp_txt_EpisodeGold.text = "Gold";
		}
		if (this.isBMOMap)
		{
			this.sp_txt_EpisodeBMO.text = "BMO";
		}
		StringBuilder stringBuilder = new StringBuilder("clearEpisodeUnLock");
		this.unlockEventName = stringBuilder.Append(this.m_ItemInfo.Id.ToString()).ToString();
	}

	/// <summary>
	/// In trial mode the selection marker and the special-map state are applied only to Ids up to
	/// TrialModeEpisodeoOpenLimit, and the lock is set either way.
	/// </summary>
	public override void OnListItemActivated()
	{
		base.OnListItemActivated();
		this.SetLock();
		if (!GameDefine.offlineModeWithoutSelectButton || this.m_ItemInfo.Id <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TrialModeEpisodeoOpenLimit"))
		{
			this.SetSelectPoint();
			this.SetSpecialMap();
		}
	}

	/// <summary>
	/// Ids up to 1 and Id 10000 are always unlocked. Any other Id is gated by the previous episode,
	/// or by itself when it is a bonus map. It is locked when that gate episode's
	/// AchievementMaxCount exceeds its quest clear count and its open conditions are not all met.
	/// Example: a maximum of 30 with 25 clears and one unmet condition locks the button. Changing
	/// either test, the clear count or the conditions, unlocks it.
	/// </summary>
	private void SetLock()
	{
		if (this.m_ItemInfo.Id <= 1 || this.m_ItemInfo.Id == 10000)
		{
			this.sp_obj_lock.SetActive(false);
			return;
		}
		int gateEpisodeId = (!MonoSingleton<EpisodeTableMgr>.instance.CheckBonusMap(this.m_ItemInfo.Id)) ? (this.m_ItemInfo.Id - 1) : this.m_ItemInfo.Id;
		EpisodeInfo episodeInfo = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(gateEpisodeId);
		int achievementMaxCount = episodeInfo.AchievementMaxCount;
		int questClearCountByEpisode = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(episodeInfo.Id);
		// conditionsMet is true only when every listed open condition is found and its quest value reaches
		// the postcondition. Conditions whose QuestInfo is null are skipped. An empty list means
		// false.
		bool conditionsMet = episodeInfo.OpenCondition.Length > 0;
		for (int i = 0; i < episodeInfo.OpenCondition.Length; i++)
		{
			QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(episodeInfo.OpenCondition[i]);
			if (questInfo != null)
			{
				PlayerData.UserQuest questData = MonoSingleton<PlayerData>.instance.GetQuestData(questInfo.Id);
				if (questData == null || questData.Value < questInfo.Postcondition.Value)
				{
					conditionsMet = false;
					break;
				}
			}
		}
		if (achievementMaxCount > questClearCountByEpisode && !conditionsMet)
		{
			this.sp_obj_lock.SetActive(true);
			this.sp_obj_lockGold.SetActive(true);
			this.sp_obj_lockBMO.SetActive(true);
			this.sp_obj_goldFx.SetActive(false);
			this.sp_obj_bmoFx.SetActive(false);
			this.goldMapAnim.enabled = false;
			this.bmoMapAnim.enabled = false;
			this.specialMapAnim.enabled = false;
		}
		else
		{
			this.sp_obj_lock.SetActive(false);
			this.sp_obj_lockGold.SetActive(false);
			this.sp_obj_lockBMO.SetActive(false);
			this.sp_obj_goldFx.SetActive(true);
			this.sp_obj_bmoFx.SetActive(true);
			this.goldMapAnim.enabled = true;
			this.bmoMapAnim.enabled = true;
			this.specialMapAnim.enabled = true;
		}
		// Trial mode applies this lock last, so it overrides the unlock decided above for Ids past
		// the open limit.
		if (GameDefine.offlineModeWithoutSelectButton && this.m_ItemInfo.Id > MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TrialModeEpisodeoOpenLimit"))
		{
			this.sp_obj_lock.SetActive(true);
			this.sp_obj_lockGold.SetActive(true);
			this.sp_obj_lockBMO.SetActive(true);
			this.sp_obj_goldFx.SetActive(false);
			this.sp_obj_bmoFx.SetActive(false);
			this.goldMapAnim.enabled = false;
			this.bmoMapAnim.enabled = false;
			this.specialMapAnim.enabled = false;
		}
		if (this.m_ItemInfo.Id == 7 && !GameDefine.offlineModeWithoutSelectButton)
		{
			if (MonoSingleton<PlayerData>.instance.IsClearQuest(20661))
			{
				this.sp_obj_RewardItem.SetActive(false);
			}
			else
			{
				this.sp_obj_RewardItem.SetActive(true);
				if (MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(20661))
				{
					this.sp_obj_RewardAlarm.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// The character arrow is set only on the button whose Id equals CurEpisodeID. The
	/// SelectPointRefresh event re-runs this on every listening button, which moves the marker.
	/// </summary>
	private void SetSelectPoint()
	{
		if (this.m_ItemInfo.Id == MonoSingleton<PlayerData>.instance.CurEpisodeID)
		{
			this.SetCharIcon();
			this.sp_obj_Button_Episode_select.SetActive(true);
		}
		else
		{
			this.sp_obj_Button_Episode_select.SetActive(false);
		}
	}

	private void SetCharIcon()
	{
		int curCharacterID = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
		// A character id of 0 falls back to item 101. Unmatched character values use the same icon
		// key as the first case.
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData((curCharacterID != 0) ? curCharacterID : 101);
		string key = string.Empty;
		switch (itemData.OriginalCharacterName)
		{
		case ItemTableMgr.OriginalCharacter.Finn:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
			break;
		case ItemTableMgr.OriginalCharacter.Jake:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconJake");
			break;
		case ItemTableMgr.OriginalCharacter.burble:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconBubble");
			break;
		case ItemTableMgr.OriginalCharacter.Marceline:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconMarceline");
			break;
		case ItemTableMgr.OriginalCharacter.flameprincess:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFlame");
			break;
		case ItemTableMgr.OriginalCharacter.lemongrab:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconLemongrab");
			break;
		case ItemTableMgr.OriginalCharacter.Fionna:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFionna");
			break;
		case ItemTableMgr.OriginalCharacter.Cake:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconCake");
			break;
		case ItemTableMgr.OriginalCharacter.Marshalllee:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconMarshalllee");
			break;
		case ItemTableMgr.OriginalCharacter.HuntressWizard:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconHuntressWizard");
			break;
		case ItemTableMgr.OriginalCharacter.IceKing:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconIceKing");
			break;
		default:
			key = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("EpisordCharIconFinn");
			break;
		}
		this.sp_img_ArrowcharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(key);
	}

	/// <summary>
	/// The special variant is shown only when Id lies in the MIN to MAX range and the preceding map
	/// is cleared. Then, if this Id is below MAX and cleared, m_ItemInfo moves to the next episode.
	/// Example: MIN 20, MAX 22, Id 20 cleared makes m_ItemInfo 21. It moves one step per
	/// activation, and unlockEventName keeps the old Id.
	/// </summary>
	private void SetSpecialMap()
	{
		if (this.m_specialMap && this.m_ItemInfo.Id >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMIN"))
		{
			if (this.m_ItemInfo.Id <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMAX"))
			{
				if (MonoSingleton<PlayerData>.instance.IsClearMap(this.m_ItemInfo.Id - 1))
				{
					this.sp_obj_ButtonEpisode_Special.SetActive(true);
				}
				else
				{
					this.sp_obj_ButtonEpisode_Special.SetActive(false);
				}
			}
			if (this.m_ItemInfo.Id < MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SpecialEventMapEpisodeMAX") && MonoSingleton<PlayerData>.instance.IsClearMap(this.m_ItemInfo.Id))
			{
				this.m_ItemInfo = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(this.m_ItemInfo.Id + 1);
			}
		}
	}

	/// <summary>
	/// Clicks are routed by the clicked GameObject's name, so renaming a child in the prefab stops
	/// its branch from running.
	/// </summary>
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		string name = go.name;
		switch (name)
		{
		case "sp_obj_Button_Episode":
		case "sp_obj_ButtonEpisode_G":
		case "sp_obj_ButtonEpisode_BMO":
			// All three regular variants check sp_obj_lock, which SetLock always toggles together
			// with the Gold and BMO locks.
			if (this.sp_obj_lock.activeSelf)
			{
				return;
			}
			MonoSingleton<PlayerData>.instance.CurEpisodeID = this.m_ItemInfo.Id;
			MonoSingleton<ListenerManager>.instance.SendDirectEvent("SelectPointRefresh", null);
			// In trial mode the game starts only while m_TrialHeart is above 0. The method returns
			// either way.
			if (GameDefine.offlineModeWithoutSelectButton)
			{
				if (MonoSingleton<PlayerData>.instance.m_TrialHeart > 0)
				{
					MonoSingleton<TrialModeManager>.instance.GameStart();
				}
				return;
			}
			// Opens the run lobby popup unless StageEpisodeMapAdv.returnStageAdventureRun is set
			// or that popup is already the current one.
			if (!StageEpisodeMapAdv.returnStageAdventureRun && MonoSingleton<StageMgr>.instance.CurPopupName != "StageAdventureRunLobbyWithoutRanking")
			{
				MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobbyWithoutRanking", null, delegate(string str)
				{
				}, false);
				return;
			}
			break;
		case "sp_obj_RewardItem":
		{
			if (!(this.sp_obj_RewardItem.activeSelf && MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(20661)))
			{
				break;
			}
			QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(20661);
			// The loading indicator is cleared in the callback before success is checked, so a
			// failed request also removes it.
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);
			MonoSingleton<PlayerDataMgr>.instance.CompleteQuest(questInfo.Type.ToString(), questInfo.Id, delegate(TangentFramework.HttpNetwork.Packet p, bool success)
			{
				GAHelper.GALogEvent(GAHelper.GAEventCategory.Quest, "GetReward", questInfo.Type.ToString(), questInfo.Id);
				MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
				CustomNetwork.QUESTINFO questinfo = p as CustomNetwork.QUESTINFO;
				if (!success)
				{
					return;
				}
				MonoSingleton<PlayerDataMgr>.instance.GetMaterialList(null);
				// The reward is read from the first entry of ListQuestReward, and only Character
				// items open the result popup.
				ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(questInfo.ListQuestReward[0].ItemId);
				if (itemData != null && itemData.ItemType == ItemTableMgr.ItemInfo_ItemType.Character)
				{
					// A positive changeRewardItem uses the server's count and change id. Otherwise
					// the character list is refreshed and the table's reward count is shown with
					// change id 0.
					if (questinfo.changeRewardItem > 0)
					{
						MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(new object[]
						{
							"Type",
							itemData,
							"Count",
							questinfo.RewardItemCount,
							"ChangeID",
							questinfo.changeRewardItem,
							"GachaCharacter",
							true,
							"ResultType",
							"Gacha",
							"BuyCallback",
							null
						}), delegate(string str)
						{
						}, false);
						this.sp_obj_RewardItem.SetActive(false);
					}
					else
					{
						MonoSingleton<PlayerDataMgr>.instance.GetCharacterList(delegate(TangentFramework.HttpNetwork.Packet p2, bool success2)
						{
						});
						MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash(new object[]
						{
							"Type",
							itemData,
							"Count",
							questInfo.ListQuestReward[0].Number,
							"ChangeID",
							0,
							"GachaCharacter",
							true,
							"ResultType",
							"Gacha",
							"BuyCallback",
							null
						}), delegate(string str)
						{
						}, false);
						this.sp_obj_RewardItem.SetActive(false);
					}
				}
			});
			break;
		}
		case "sp_obj_ButtonEpisode_Special":
			// The special button does nothing unless UseSpecialEventMapIcon is 1. Unlike the
			// regular variants, it does not check a lock.
			if (MonoSingleton<ConfigTableMgr>.instance.GetConfigData("UseSpecialEventMapIcon") == 1)
			{
				MonoSingleton<PlayerData>.instance.CurEpisodeID = this.m_ItemInfo.Id;
				MonoSingleton<ListenerManager>.instance.SendDirectEvent("SelectPointRefresh", null);
				if (!StageEpisodeMapAdv.returnStageAdventureRun && MonoSingleton<StageMgr>.instance.CurPopupName != "StageAdventureRunLobbyWithoutRanking")
				{
					MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobbyWithoutRanking", null, delegate(string str)
					{
					}, false);
					return;
				}
			}
			break;
		}
	}
}
