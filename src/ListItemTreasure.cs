/*
 * Draws one treasure slot, used both in treasure inventory grids and in the treasure book, and
 * handles its clicks. SetInven records the slot type and data, and InvenRefresh draws by type.
 * Empty and ExpandBtn show placeholder objects. Active and SelectPopUp draw an owned treasure
 * through TreasureInfoSet. Treasure_Book draws an owned or unowned book entry through
 * TreasureBookInit. A click on the slot depends on the type and on StageSetTreasure state. It can
 * open the book detail, pass the slot to the selection popup, toggle it in the multi-extract list,
 * equip it into the selected slot, or open the treasure detail. ExtractTreasure keeps
 * StageSetTreasure's shared m_ExtractTreasure list and m_MultiExtractItemNumber total in step with
 * each slot's check mark.
 */
using UnityEngine;
using ElsarixFramework;
using System.Collections.Generic;
using UnityEngine.UI;


public class ListItemTreasure : ListItem
{
	public enum InvenTreaureType
	{
		None,
		Empty,
		Active,
		ExpandBtn,
		SelectPopUp,
		Treasure_Book,
	}
	/// <summary>
	/// Starts as Empty. SetInven and InvenClear change it, and InvenRefresh and the click handler
	/// read it.
	/// </summary>
	InvenTreaureType InvenType= InvenTreaureType.Empty;

	public GameObject sp_obj_EvolveMark { get; set; }

	public GameObject sp_obj_PassiveMark { get; set; }

	public GameObject sp_obj_EquipMark { get; set; }

	public GameObject sp_obj_InvenExpand { get; set; }

	public GameObject sp_obj_SeletMark { get; set; }

	public GameObject sp_obj_ExtractCheck { get; set; }

	public GameObject sp_obj_NotHave { get; set; }

	public GameObject sp_obj_EmptyInven { get; set; }

	public UnityEngine.UI.Image sp_img_InvenSellFrame { get; set; }

	public UnityEngine.UI.Image sp_img_TreasureIcon { get; set; }

	public UnityEngine.UI.Text sp_txt_TreasureCount { get; set; }

	public UnityEngine.UI.Button sp_btn_InvenExpand { get; set; }

	public UnityEngine.UI.Image sp_img_NoImPrinting { get; set; }

	/// <summary>
	/// The owned treasure. In the book a null value means the treasure is not owned.
	/// </summary>
	PlayerData.UserTreasureItem TreasureInfo;

	/// <summary>
	/// Only set for Treasure_Book slots. It is the table entry shown when TreasureInfo is null.
	/// </summary>
	ItemInfo TreasureItemInfo;

	/// <summary>
	/// Comes from SetInven. It drives the book icon and is passed to the book detail popup. Active
	/// slots read TreasureInfo.IsEvolve instead.
	/// </summary>
	bool IsEvolove;

	public override void init()
	{
	}

	public override void OnListItemActivated()
	{
		// Clears the selection mark and redraws from the stored type and data each time the row
		// becomes active.
		IsSelect(false);

		InvenRefresh();
	}

	public void SetExpandEnable(bool isOn)
	{
		sp_btn_InvenExpand.interactable = isOn;
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch(go.name)
		{
		   case "sp_btn_InvenExpand":
			   StageMgr.instance.OpenPopup("StageTreasureExtendInven", null,
			     (s)=> 
			     {

			});
			break;
			case "sp_obj_ActiveInven":
			// None slots ignore clicks, and so do empty ones, which hold no treasure to show.
			if(InvenType == InvenTreaureType.None || InvenType == InvenTreaureType.Empty)
				return;

			if(InvenType == InvenTreaureType.Treasure_Book)
			{
				StageMgr.instance.OpenPopup("StagePopupTreasureBookDetail",
				                            Hash("UserItemInfo", TreasureInfo, "ItemInfo", TreasureItemInfo, "IsEvolve", IsEvolove), (s)=>{});
				
				return;
			}
			else if(InvenType != InvenTreaureType.SelectPopUp)
			{
				// The slot is reported as selected before any of the branches below run.
				StageSetTreasure.instance.SelectTreasureSet(this);
				// While the multi-extract panel is open, a click toggles this slot in the extract
				// list instead of selecting it.
				if (StageSetTreasure.instance.sp_obj_MultiExtact.activeSelf)
				{
					this.sp_obj_SeletMark.SetActive(false);
					ExtractTreasure();
				}
				else
				{
					// A value above -1 means an equip slot is chosen. The passive and equip marks
					// set by TreasureInfoSet block equipping and show messages 50081 and 50022
					// respectively.
					if (StageSetTreasure.instance.SelectSlotTreasure > -1)
					{
						if (this.sp_obj_PassiveMark.activeSelf)
						{
							StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(50081)), 
							                            (s) => { }, false);
						}
						else if (this.sp_obj_EquipMark.activeSelf)
						{
							StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(50022)), 
							                            (s) => { }, false);
						}
						else
						{
							StageSetTreasure.instance.EquipSlot(StageSetTreasure.instance.SelectSlotTreasure);
						}
					}
					else
					{
						// With no equip slot chosen, the treasure is recorded as the current
						// selection and its detail popup opens.
						StageSetTreasure.instance.SelectTreasureInfo = TreasureInfo;
						
						StageMgr.instance.OpenPopup("StageTreasureDetail", Hash("ItemInfo", TreasureInfo),
						                            (s)=> 
						                            { 

						});
					}
				}	
			}
			else
			{
				// SelectPopUp slots pass themselves to the static selection callback with false.
				// Nothing happens if that callback is unset.
				if(StagePopupSelectTreasure.selecttreasure != null)
					StagePopupSelectTreasure.selecttreasure(this, false);
			}

			break;
		}

	}

	public void ExtractTreasure()
	{
		// A checked slot is removed. Removing the last one resets the running total to 0 and calls
		// MultiTreasureInit(null). Otherwise this treasure's extract count is subtracted and the
		// last remaining entry is shown.
		if (this.sp_obj_ExtractCheck.activeSelf)
		{
			this.sp_obj_ExtractCheck.SetActive(false);
			StageSetTreasure.instance.m_ExtractTreasure.Remove(this);
			ListItemTreasure target = null;
			if ((StageSetTreasure.instance.m_ExtractTreasure.Count) == 0)
			{
				target = null;
				StageSetTreasure.instance.m_MultiExtractItemNumber = 0;
			}
			else
			{
				target = StageSetTreasure.instance.m_ExtractTreasure[StageSetTreasure.instance.m_ExtractTreasure.Count - 1];
				StageSetTreasure.instance.m_MultiExtractItemNumber -= StageSetTreasure.instance.GetExtractItemNumber(this.TreasureInfo.ItemId);
			}
			if (target != null)
			{
				StageSetTreasure.instance.MultiTreasureInit(target.TreasureInfo);
			}
			else
			{
				StageSetTreasure.instance.MultiTreasureInit(null);
			}
		}
		else if (StageSetTreasure.instance.m_ExtractTreasure.Count < MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxExtractTreasureMultiSelectNumber"))
		{
			StageSetTreasure.instance.m_ExtractTreasure.Add(this);
			this.sp_obj_ExtractCheck.SetActive(true);
			StageSetTreasure.instance.m_MultiExtractItemNumber += StageSetTreasure.instance.GetExtractItemNumber(this.TreasureInfo.ItemId);
			StageSetTreasure.instance.MultiTreasureInit(TreasureInfo);
		}
		else
		{
			StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn" , "Text" , LocalizationMgr.GetMessage(50023)), 
		                            (s) => { }, false);
		}

		// The selected-count label is rewritten on every path, including the refused one.
		StageSetTreasure.instance.sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, StageSetTreasure.instance.m_ExtractTreasure.Count);
	}

	/// <summary>
	/// 외부에서 초기화를 위해 사용, 보물도감 및 TreasureInvenActiveList(보물화면) 서로 형식이 맞지 않아 분리 된 상태
	/// </summary>
	/// <param name="inventype">Inventype.</param>
	/// <param name="item">Item.</param>
	public void SetInven(InvenTreaureType inventype, PlayerData.UserTreasureItem item = null, ItemInfo info =null, bool isEvolove = false)
	{
		this.InvenType = inventype;

		IsEvolove = isEvolove;
		
		// Book slots always overwrite both fields, so a null item marks the entry as not owned.
		if(inventype == InvenTreaureType.Treasure_Book)
		{
			this.TreasureInfo = item;	

			this.TreasureItemInfo = info;
		}else
		{			
			// Other types keep the previous treasure when item is null.
			if(item != null)
			{
				TreasureInfo = item;
			}
		}

		InvenRefresh();
	}

	// 보물 도감용 초기화
	void TreasureBookInit()
	{
		ItemInfo Iteminfo;

		// For an unowned book entry the NotHave cover is shown and the table entry is used. A
		// character treasure gets the runner icon of its first ability as an overlay, and the old
		// overlay sprite stays if no icon is found. Other entries show the event image only when
		// EventMark is nonzero.
		if(TreasureInfo == null)
		{
			Iteminfo = TreasureItemInfo;

			sp_obj_NotHave.SetActive(true);

			sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Iteminfo.Icon);

			List<ItemAbilityInfo> AbilityList = Iteminfo.ListItemAbility;

			if(Iteminfo.InGameItemType == TomInGameObject.TYPE.CharacterTreasure)
			{			

				Sprite RunnerItemImage = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(AbilityList[0].Ability);

				if(RunnerItemImage != null)
					sp_img_NoImPrinting.sprite = RunnerItemImage;

				sp_img_NoImPrinting.gameObject.SetActive(true);
			}
			else
			{			
				sp_img_NoImPrinting.gameObject.SetActive(false);

				if(Iteminfo.EventMark != 0)
				{
					Sprite EventImage = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));

					sp_img_NoImPrinting.sprite = EventImage;

					sp_img_NoImPrinting.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			sp_obj_NotHave.SetActive(false);

			// For an owned entry the data is looked up by TreasureInfo.ItemId. isRunnerTreasure
			// repeats that lookup.
			Iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureInfo.ItemId);

			List<ItemAbilityInfo> AbilityList = Iteminfo.ListItemAbility;

			if(isRunnerTreasure)
			{		
				Sprite RunnerItemImage = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(AbilityList[0].Ability);

				if(RunnerItemImage != null)
					sp_img_NoImPrinting.sprite = RunnerItemImage;

				sp_img_NoImPrinting.gameObject.SetActive(true);
			}
			else
			{			
				sp_img_NoImPrinting.gameObject.SetActive(false);

				if(Iteminfo.EventMark != 0)
				{
					Sprite EventImage = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));

					sp_img_NoImPrinting.sprite = EventImage;


					sp_img_NoImPrinting.gameObject.SetActive(true);
				}
			}
		}

		// This sets the icon again from the evolve flag, replacing any sprite set above.
		if(!IsEvolove)
		{
			sp_obj_EvolveMark.SetActive(false);          
			
			sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Iteminfo.Icon);
		}
		else
		{		
			sp_obj_EvolveMark.SetActive(true);          
			
			sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Iteminfo.EvloveIcon);
		}


		// The frame is colored by item grade.
		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(Iteminfo.Grade, sp_img_InvenSellFrame, null, Iteminfo.ItemId);
	}

	// 초기화
	public void InvenRefresh()
	{
		// Returns before drawing if the UI objects are not bound yet. After this point the other
		// sp_ properties are used without null checks.
		if (sp_obj_InvenExpand == null)
		{
			return;
		}

		// Both placeholders are hidden first, so None ends with neither shown.
		sp_obj_InvenExpand.SetActive(false);
		sp_obj_EmptyInven.SetActive(false);
		switch (InvenType)
		{
			case InvenTreaureType.None:
				
				break;
			case InvenTreaureType.Empty:
			sp_obj_EmptyInven.SetActive(true);
			sp_img_NoImPrinting.gameObject.SetActive(false);
				break;
			case InvenTreaureType.Active:
			case InvenTreaureType.SelectPopUp:
				TreasureInfoSet();
				break;
			case InvenTreaureType.ExpandBtn:
				sp_obj_InvenExpand.SetActive(true);
			sp_img_NoImPrinting.gameObject.SetActive(false);
				break;
			case InvenTreaureType.Treasure_Book:
				TreasureBookInit();
				break;

		}
	}

	/// <summary>
	/// 리스트 클릭시 강화화면에서 다중선택 사용 아이템
	/// </summary>
	/// <param name="IsSelect">If set to <c>true</c> is select.</param>
	public void IsSelect(bool IsSelect)
	{
		sp_obj_SeletMark.SetActive(IsSelect);
	}

	/// <summary>
	/// 보유한 보물 인벤토리 초기화
	/// </summary>
	void TreasureInfoSet()
	{
		// All three marks are cleared first, because a reused slot may still show marks from its
		// previous treasure.
		sp_obj_PassiveMark.SetActive(false);
		sp_obj_EquipMark.SetActive(false);
		sp_obj_EvolveMark.SetActive(false);

		ItemInfo Iteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureInfo.ItemId);

		List<ItemAbilityInfo> AbilityList = Iteminfo.ListItemAbility;

		StageLobby.instance.SetIcon_ItemIconColorSet_Handler(Iteminfo.Grade, sp_img_InvenSellFrame, null, Iteminfo.ItemId);

		// A nonzero enhance level shows message 10225 followed by the level, for example level 3
		// gives the message then "3". Level 0 hides the label.
		if (TreasureInfo.EnhanceLevel != 0)
		{
			sp_txt_TreasureCount.text = LocalizationMgr.GetMessage(10225) + TreasureInfo.EnhanceLevel.ToString();
			sp_txt_TreasureCount.gameObject.SetActive(true);
		}
		else
		{
			sp_txt_TreasureCount.gameObject.SetActive(false);
		}

		// Passive treasures are checked first, so they never show the equip mark. Equipped status
		// is found by matching UID in the equipped list.
		if (AbilityList.Count > 0 && AbilityList[0].Ability != null && AbilityList[0].Ability.TriggerType == ItemTableMgr.Ability_TriggerType.EffectiveWhileHave)
		{
			// Passive 보물일경우 
			sp_obj_PassiveMark.SetActive(true);
		}
		else if (MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find(item => item.UID == TreasureInfo.UID) != null)
		{
			sp_obj_EquipMark.SetActive(true);
		}

		// Only the value 1 counts as evolved. Any other value shows the normal icon.
		if (TreasureInfo.IsEvolve == 1)
		{
			sp_obj_EvolveMark.SetActive(true);           

			sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Iteminfo.EvloveIcon);
		}
		else
		{           
			sp_obj_EvolveMark.SetActive(false);

			sp_img_TreasureIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(Iteminfo.Icon);
		}

		if(isRunnerTreasure)
		{		
			Sprite RunnerItemImage = MonoSingleton<ItemTableMgr>.instance.GetRunnerTreasureCharIcon(AbilityList[0].Ability);

			if(RunnerItemImage != null)
				sp_img_NoImPrinting.sprite = RunnerItemImage;

			sp_img_NoImPrinting.gameObject.SetActive(true);
		}
		else
		{			
			sp_img_NoImPrinting.gameObject.SetActive(false);

			if(Iteminfo.EventMark != 0)
			{
				Sprite EventImage = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("TreasureEventIconImage"));

				sp_img_NoImPrinting.sprite = EventImage;
				
				
				sp_img_NoImPrinting.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// 빈인벤토리로 초기화, 클릭 조차 불가능
	/// </summary>
	public void InvenClear()
	{
		// Hides the slot and drops its treasure. The slot stays hidden until code outside this
		// class reactivates it.
		this.gameObject.SetActive(false);
		this.TreasureInfo = null;
		this.InvenType = InvenTreaureType.Empty;
	}

	public PlayerData.UserTreasureItem GetTreasureInfo()
	{
		return TreasureInfo;
	}

	public bool isRunnerTreasure
	{
		get
		{
			// Needs a non-null TreasureInfo, and looks up the item data again on every read.
			ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasureInfo.ItemId);

			return Info.InGameItemType == TomInGameObject.TYPE.CharacterTreasure;
		}
	}
}
