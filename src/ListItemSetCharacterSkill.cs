/*
 * Shows and upgrades one character skill in a skill list. SetSkillItemID fills the ids, and
 * ListInfoInit reads the ability, the player's character and the current skill level to draw one
 * gauge pip per level up to the cap, the next level's cost and a normal or unique background. A
 * tap on a cost button, or the tutorial event delivered through the listener manager, goes to
 * LevelUpSkill, which checks ownership and funds, sends the enhance request and redraws on
 * success. init must run first, since it caches the buttons and the first gauge pip that
 * ListInfoInit reuses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using ElsarixFramework;

public class ListItemSetCharacterSkill : ListItem, IListener
{
	public UnityEngine.UI.Image sp_img_skillicon 
    {
        get;set;
    }
    
    public UnityEngine.UI.Text sp_txt_skillname 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_SkillGage 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_SkillGageHolder 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_CharPieceBuy 
    {
        get;set;
    }
    
    public UnityEngine.UI.Image sp_img_CharImg 
    {
        get;set;
    }
    
    public UnityEngine.UI.Text sp_txt_CharPieceText 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_pullingplus 
    {
        get;set;
    }
    
    public UnityEngine.UI.Text sp_txt_PiecePrice 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_PieceBuy 
    {
        get;set;
    }
    
    public UnityEngine.UI.Image sp_img_PriceImg 
    {
        get;set;
    }
    
    public UnityEngine.UI.Text sp_txt_PriceText 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_Complete 
    {
        get;set;
    }
    
    public UnityEngine.GameObject sp_obj_SkillEffect 
    {
        get;set;
    }

	public UnityEngine.GameObject sp_obj_NomalBG
	{
		get;set;
	}

	public UnityEngine.GameObject sp_obj_UniqueBG
	{
		get;set;
	}
	
	public UnityEngine.UI.Text sp_txt_skillname_Unique
	{
		get;set;
	}
	
	/// <summary>
	/// Filled by SetSkillItemID; as a struct field its members are assigned in place.
	/// </summary>
	public CharacterSkillItemID AbilityItemID;
	private int SkillIndex;
	
    /// <summary>
    /// Index i in m_SkillGage and m_SkillFullGage is the same pip: the second list holds each pip's
    /// image_skillGauge child, and both grow together.
    /// </summary>
    private List<GameObject> m_SkillGage = new List<GameObject>();
    private List<GameObject> m_SkillFullGage = new List<GameObject>();
    private Image maxlevelbg;
	private Button PriceBuyBtn;
	private Button CharPriceBuyBtn;
	/// <summary>
	/// Current enhance level from the last ListInfoInit; the next level's cost is always looked up
	/// with chagelevel + 1.
	/// </summary>
	private int chagelevel;

	bool IListener.HandleEvent (string eventName, object data)
	{
		// Only the item whose ItemAbilityId matches the configured tutorial ability reacts,
		// levelling up exactly as a cost button tap does. Every event returns true.
		if(eventName == "TutorialCharacterSkillUp" && AbilityItemID.ItemAbilityId == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TutorialUpGradeAbilityId") ) {
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true,StageMgr.LoadingIndicatorLayer.UI);
			WhatNeedToSkillEnhanceInfo t_skillLevelUpInfo = MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetSkillLevelUpInfo(AbilityItemID.ItemAbilityId, chagelevel + 1);
			LevelUpSkill (MonoSingleton<ItemTableMgr>.instance.GetItemData (t_skillLevelUpInfo.ResourceItemId).ItemType , t_skillLevelUpInfo);
		}
		return true;
	}

    public override void init()
    {
		// The template gauge becomes pip 0, and later clones copy it together with its
		// image_skillGauge child.
		m_SkillGage.Add(sp_obj_SkillGage);
		m_SkillFullGage.Add(sp_obj_SkillGage.transform.FindChild("image_skillGauge").gameObject);
		maxlevelbg = sp_obj_SkillGageHolder.GetComponent<Image>();
		CharPriceBuyBtn = sp_obj_CharPieceBuy.GetComponent<Button>();
		PriceBuyBtn = sp_obj_PieceBuy.GetComponent<Button>();
		
		// Registration lets HandleEvent receive broadcast events such as the tutorial level-up.
		MonoSingleton<ListenerManager>.instance.AddListener (this);
    }

	public void SetInActive(bool IsOn)
	{
		base.gameObject.SetActive(IsOn);
	}

	public void SetSkillIndex(int id)
	{
		SkillIndex = id;
	}
	
	public override void OnListItemActivated()
	{
		ListInfoInit();
	}
	
	public void ListInfoInit()
	{
		// Returns early while the UI properties are still unbound.
		if (sp_img_skillicon == null)
			return;
		AbilityInfo info = MonoSingleton<ItemTableMgr>.instance.GetAbilityData (AbilityItemID.AbilityId);
		if (info.Icon != null)
		{
			sp_img_skillicon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
		}
		string Source = info.Name;
		sp_txt_skillname.text = Source;
		sp_txt_skillname_Unique.text = Source;
		
		ItemAbilityInfo t_itemAbilityInfo = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(AbilityItemID.CharId).Find(item=>item.ItemAbilityId == AbilityItemID.ItemAbilityId);
		PlayerData.UserCharacterItem t_userCharacter = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(AbilityItemID.CharId);

		int max_Level = 0;
		// For SkillLevel abilities the cap depends on the character's grade, 0 when not owned; a
		// lookup result of 0 or less falls back to the table MaxLevel.
		if (t_itemAbilityInfo.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel) 
		{
			int t_upGrade = 0;
			if (t_userCharacter != null) 
			{
				t_upGrade = t_userCharacter.Grade;
			}
			else t_upGrade = 0;
			max_Level = MonoSingleton<ItemTableMgr>.instance.GetCharacterUpgradeMaxLevel (AbilityItemID.CharId, AbilityItemID.ItemAbilityId, t_upGrade);
			if (max_Level <= 0) {
				max_Level = t_itemAbilityInfo.MaxLevel;
			}
		} 
		else 
		{
			max_Level = t_itemAbilityInfo.MaxLevel;
		}

		// Both cost buttons stay disabled while the player does not own the character.
		CharPriceBuyBtn.interactable = t_userCharacter == null?false:true;
		PriceBuyBtn.interactable = t_userCharacter == null?false:true;

		// The level is the saved skill level when both character and skill record exist, otherwise
		// the ability's DefaultLevel.
		chagelevel = 0;

		//현재 레벨
		if(t_userCharacter != null && MonoSingleton<PlayerData>.instance.GetUserCharacterSkill (AbilityItemID.CharId , AbilityItemID.ItemAbilityId) != null)
		{
			chagelevel = MonoSingleton<PlayerData>.instance.GetUserCharacterSkill (AbilityItemID.CharId , AbilityItemID.ItemAbilityId).EnhanceLevel;
		} else chagelevel = t_itemAbilityInfo.DefaultLevel;

		// Pips are cloned on demand and kept, so the lists only grow; e.g. a cap of 5 at level 2
		// shows five pips with the first two full.
		for (int i = 0; i < max_Level; i++) {
			//레벨 게이지 표시
			//ㅅ킬게이지 오브젝트 카운트보다 적을때.
			if(m_SkillGage.Count <= i) {
				GameObject gage = GameObject.Instantiate(sp_obj_SkillGage , new Vector3 (0, 0, 0) , Quaternion.identity) as GameObject;
				Radical.SetParent(gage.transform , sp_obj_SkillGageHolder );
				gage.transform.localScale = new Vector3 (1, 1, 1);
				m_SkillGage.Add (gage);
				m_SkillFullGage.Add (gage.transform.FindChild("image_skillGauge").gameObject);
			}
			//현재 보유중인 만큼 full 이미지를 true로 함.
			if(i < chagelevel) {
				m_SkillFullGage [i].SetActive (true);
			} else m_SkillFullGage [i].SetActive (false);

			m_SkillGage [i].SetActive (true);
		}

		// Pips created earlier for a higher cap are hidden rather than destroyed.
		for (int i = max_Level; i < m_SkillGage.Count; i++) {
			m_SkillGage [i].SetActive (false);
		}

		//current leve이 max level보다 높을 때가 있음.
		if (chagelevel < max_Level) {
			// Cost UI is drawn only below the cap; at or above it both buy buttons are hidden and
			// the Complete object shows.
			SetPriceUI (chagelevel);
		} else {
			sp_obj_CharPieceBuy.SetActive (false);
			sp_obj_PieceBuy.SetActive (false);
		}

		// Ability ids below the configured CharacterUniqueSkillMinNumber get the normal look, all
		// others the unique one.
		SetSkillBG (AbilityItemID.AbilityId < MonoSingleton<ConfigTableMgr>.instance.GetConfigData ("CharacterUniqueSkillMinNumber"));

		sp_obj_Complete.SetActive (chagelevel >= max_Level);
    }

	private void SetPriceUI(int level)
	{
		// Cost of the next level; a missing table row hides both buy buttons.
		WhatNeedToSkillEnhanceInfo info = MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetSkillLevelUpInfo (AbilityItemID.ItemAbilityId , level + 1);
		bool c_object = false;
		if (info != null) {
			
			ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemData (info.ResourceItemId);
			// Resource ids from 150001 to 200000 use the CharPieceBuy button with an owned/needed
			// count; any other resource uses the PieceBuy button with a plain price.
			if (info.ResourceItemId < 200001 && info.ResourceItemId >= 150001)
			{
				c_object = true;
				sp_img_CharImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite (Info.Icon);
				// The needed count shown is the event-adjusted number, while the colour choice
				// below compares against the raw ResourceItemNumber.
				sp_txt_PiecePrice.text = "/ " + MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetResourceItemNumber_EventFactor (info).ToString();
				PlayerData.UserItem findItem = MonoSingleton<PlayerData>.instance.GetUserMaterialList().Find (item=>item.ItemId == info.ResourceItemId);
				int c_number = 0;
				if (findItem != null) {
					c_number = findItem.Number;
				}
				string textcolor = string.Empty;
				// Owning more than needed uses CharPieceTextColor, fewer uses
				// CharPieceFullingTextColor, and an exact match copies the price text's colour.
				if(info.ResourceItemNumber < c_number) {
					textcolor = "CharPieceTextColor";
				} else if(info.ResourceItemNumber > c_number) {
					textcolor = "CharPieceFullingTextColor";
				} else if(info.ResourceItemNumber == c_number) {
					sp_txt_CharPieceText.color = sp_txt_PiecePrice.color;
				}
				
				if(textcolor != string.Empty) {
					StageLobby.instance.TextColor (MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData(textcolor) , sp_txt_CharPieceText);
				}
				// Counts above 999 show "999" plus the marker, e.g. 1200 owned displays as 999
				// with the plus visible.
				if (c_number <= 999) {
					sp_txt_CharPieceText.text = c_number.ToString ();
				}
				else sp_txt_CharPieceText.text = "999";
	
				//999 이상 보유는 +표시 해준다.
				sp_obj_pullingplus.SetActive (c_number > 999);
			} else {
				c_object = false;
				sp_img_PriceImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite (Info.Icon);
				// The format groups thousands, e.g. 12500 becomes "12,500" (separator follows the
				// current culture).
				sp_txt_PriceText.text = string.Format("{0:#,##0}", MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetResourceItemNumber_EventFactor (info));
			}
			sp_obj_CharPieceBuy.SetActive (c_object);
			sp_obj_PieceBuy.SetActive (!c_object);
		}
		else {
			sp_obj_CharPieceBuy.SetActive (false);
			sp_obj_PieceBuy.SetActive (false);
		}
	}

	public void SetSkillItemID(int CharId , AbilityInfo info)
	{

		AbilityItemID.CharId = CharId;
		AbilityItemID.AbilityId = info.AbilityId;
		// ItemAbilityId is derived from the character and ability pair through the item table.
		AbilityItemID.ItemAbilityId = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityId (CharId , info.AbilityId);
	}

	#region OnBtnClick
	
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		
		switch (go.name)
		{
			case "sp_img_skillicon":
				StageSetCharacter.Instance.OffCharacter (false ,AbilityItemID.CharId);
				// Opens the skill detail popup with LevelUpBtnActive false, passing this row's
				// SkillIndex.
				MonoSingleton<StageMgr>.instance.OpenPopup("StageCharacterSkill", Hash("CharId", AbilityItemID.CharId, "AbilityId", AbilityItemID.AbilityId ,
				                                                                       "SkillIndex", SkillIndex ,"LevelUpBtnActive", false )  , delegate(string str) {
				});
				break;
			case "sp_obj_PieceBuy":
			case "sp_obj_CharPieceBuy":
				// LevelUpSkill turns the indicator off again on its early exits and after a
				// successful request.
				MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true,StageMgr.LoadingIndicatorLayer.UI);
				WhatNeedToSkillEnhanceInfo t_skillLevelUpInfo = MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetSkillLevelUpInfo(AbilityItemID.ItemAbilityId, chagelevel + 1);
			    LevelUpSkill (MonoSingleton<ItemTableMgr>.instance.GetItemData (t_skillLevelUpInfo.ResourceItemId).ItemType , t_skillLevelUpInfo);
				break;
			default: break;
		}
	}

#endregion

	public void LevelUpSkill (ItemTableMgr.ItemInfo_ItemType type , WhatNeedToSkillEnhanceInfo needto)
	{
		// 캐릭터가 획득 상태인지를 확인
		// 그리고 아직 구입 하지 않았다.
		// 캐릭터 획득을 튜토리얼로 하는 바람에 불상사가 일어났다.
		if (MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item=>item.ItemId == AbilityItemID.CharId) == null) {
			// Not owning the character ends the attempt with a one-button message and sends no
			// request.
			MonoSingleton<StageMgr> .instance.OpenPopup ("StageBasicPopup" , UTIL.Hash("Type" , "OneBtn" , "Text" , LocalizationMgr.GetMessage (50080)) , delegate (string str) {
			});
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);
			return ;
		}

		// time holds how much of the needed resource the player has; shop names the shop tab
		// offered when that is too little.
		long needtoNumber = 0;
		long time = 0;
		string shop = string.Empty;

		needtoNumber = MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetResourceItemNumber_EventFactor (needto);
		if (type == ItemTableMgr.ItemInfo_ItemType.Coin) {
			time = MonoSingleton<PlayerData>.instance.Coin;
			shop = "Gold";
		}else if (type == ItemTableMgr.ItemInfo_ItemType.Cash) {
			time = MonoSingleton<PlayerData>.instance.Cash;
			shop = "Diamond";
		}else if (type == ItemTableMgr.ItemInfo_ItemType.Material) {
			PlayerData.UserItem useritem = MonoSingleton<PlayerData>.instance.GetUserMaterialList().Find(item => item.ItemId == needto.ResourceItemId);
			if(useritem != null)
				time = useritem.Number;
			// Materials compare against the owned count but switch type to Coin; the Draw tab is
			// offered only from client version 3, otherwise shop stays empty.
			type = ItemTableMgr.ItemInfo_ItemType.Coin;
			if (GameDefine.Version_Client >= 3)
			{
				shop = "Draw";
			}
		}
		
		// Short of the resource: message 50044 with one button when shop is empty, 50096 for Draw,
		// else 50025; only Yes in a two-button popup closes all popups and opens the shop on that
		// tab.
		if (needtoNumber > time) {

			int Info = 0;
			string btntype = "TwoBtn";
			if(shop == string.Empty) {
				Info = 50044;
				btntype = "OneBtn";
			}else if (shop == "Draw") {
				Info = 50096;
			}else Info = 50025;
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);
			MonoSingleton<StageMgr> .instance.OpenPopup ("StageBasicPopup" , UTIL.Hash("Type" , btntype , "Text" , LocalizationMgr.GetMessage (Info , MonoSingleton<ItemTableMgr>.instance.GetItemData (needto.ResourceItemId).Name)) , delegate (string str) {
				if (shop != string.Empty) {
					if (str == "Yes") {
						MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
						MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash("Type",shop) , delegate(string str2) {
						});
					}
				}
			});
		} else {
			MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);
			
			// With enough resource the enhance request is sent; the callback does work only when
			// success is true.
			MonoSingleton<PlayerDataMgr>.instance.EnhanceCharacterSkill (MonoSingleton<PlayerData>.instance.GetUserItem(AbilityItemID.CharId), MonoSingleton<ItemTableMgr>.instance.GetItemAbilityId(AbilityItemID.CharId , AbilityItemID.AbilityId), 0,
			                (TangentFramework.HttpNetwork.Packet p, bool success) => {
				if (success)
				{
					MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true,StageMgr.LoadingIndicatorLayer.UI);
					MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EnhanceCount_CharacterSkills, 1,AbilityItemID.ItemAbilityId);
					CLog.Log("Character SkillLevelUp");
					// The effect is shown now and hidden by Active_SkillEffect via Invoke after
					// 0.5 seconds, while ListInfoInit and the character screen refresh from the
					// updated data.
					sp_obj_SkillEffect.SetActive(true);
						//반짝하는 효과에 0.5초 정도 걸리는것 같다. (.anim파일 보면 5프레임에 0.1fps)
						ListInfoInit();
						StageSetCharacter.Instance.SetCharacterInfo();
						StageSetCharacter.Instance.RefreshScrollItem_CharSkill();
						this.Invoke("Active_SkillEffect",0.5f);
					MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false,StageMgr.LoadingIndicatorLayer.UI);
					if(MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
					{
						// While a tutorial is running, listeners are told that the level-up
						// happened.
						MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharacterSkillLevelUp");
					}
				}
			});
		}
	}
	
	private void Active_SkillEffect()
	{
		sp_obj_SkillEffect.SetActive(false);
	}

	private void SetSkillBG(bool IsNomal)
	{
		// True shows the normal background and name text, false the unique ones; the two sets are
		// never active together.
		sp_obj_NomalBG.SetActive (IsNomal);
		sp_txt_skillname.gameObject.SetActive (IsNomal);
		sp_txt_skillname_Unique.gameObject.SetActive (!IsNomal);
		sp_obj_UniqueBG.SetActive(!IsNomal);
	}

	/// <summary>
	/// Identifies this skill by character id, ability id and the character-specific item ability
	/// id.
	/// </summary>
	public struct CharacterSkillItemID
	{
		public int CharId;
		public int AbilityId;
		public int ItemAbilityId;
	}
}
