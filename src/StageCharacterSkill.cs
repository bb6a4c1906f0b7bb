using System;
using System.Collections;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A character's skill, from its row on the character screen (ListItemSetCharacterSkill: "CharId",
/// "AbilityId", "SkillIndex", "LevelUpBtnActive"): its icon and name, its level against its max
/// level, and the next level's cost, as the row counts them. The level-up button shows when the
/// caller asks for it and the owned character's skill is below its max; it closes, has the skill's
/// row ("SkillIndex") level it up through EnhanceCharacterSkill and answers "Yes". Close answers "No".
/// </summary>
public class StageCharacterSkill : Stage
{
	public Image sp_img_SkillIcon { get; set; }
	public Text sp_txt_SkillName { get; set; }
	public Text sp_txt_Level { get; set; }
	public Text sp_txt_MaxLevel { get; set; }
	public GameObject sp_obj_Cost { get; set; }
	public Image sp_img_CostIcon { get; set; }
	public Text sp_txt_Cost { get; set; }
	public Button sp_btn_LevelUp { get; set; }
	public Text sp_txt_LevelUpBtnTitle { get; set; }

	private int m_CharId;
	private int m_ItemAbilityId;
	private int m_SkillIndex;
	private bool m_LevelUpBtnActive;
	private WhatNeedToSkillEnhanceInfo m_Next;

	#region Init
	public override void init()
	{
		sp_txt_LevelUpBtnTitle.text = LocalizationMgr.GetMessage(10334);
	}
	#endregion

	#region Open
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		PopupCallback = callback;
		m_CharId = (int)hash["CharId"];
		m_ItemAbilityId = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityId(m_CharId, (int)hash["AbilityId"]);
		m_SkillIndex = (int)hash["SkillIndex"];
		m_LevelUpBtnActive = (bool)hash["LevelUpBtnActive"];
		AbilityInfo ability = MonoSingleton<ItemTableMgr>.instance.GetAbilityData((int)hash["AbilityId"]);
		sp_img_SkillIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(ability.Icon);
		sp_txt_SkillName.text = ability.Name;
		Refresh();
		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	/// <summary>
	/// A skill that enhances by level has the max level of the character's grade (the table's
	/// MaxLevel where the grade gives none); an owned skill is at its enhanced level, else at the
	/// table's DefaultLevel.
	/// </summary>
	private void Refresh()
	{
		ItemAbilityInfo itemAbility = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityData(m_CharId).Find(item => item.ItemAbilityId == m_ItemAbilityId);
		PlayerData.UserCharacterItem character = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(m_CharId);
		int maxLevel = itemAbility.MaxLevel;
		if (itemAbility.EnhanceType == ItemTableMgr.ItemAbility_EnhanceType.SkillLevel)
		{
			int gradeMax = MonoSingleton<ItemTableMgr>.instance.GetCharacterUpgradeMaxLevel(m_CharId, m_ItemAbilityId, character == null ? 0 : character.Grade);
			maxLevel = gradeMax > 0 ? gradeMax : itemAbility.MaxLevel;
		}
		PlayerData.UserCharacterSkill skill = MonoSingleton<PlayerData>.instance.GetUserCharacterSkill(m_CharId, m_ItemAbilityId);
		int level = skill != null ? skill.EnhanceLevel : itemAbility.DefaultLevel;

		sp_txt_Level.text = LocalizationMgr.GetMessage(10100, level);
		sp_txt_MaxLevel.text = LocalizationMgr.GetMessage(15710, maxLevel);
		m_Next = level < maxLevel ? MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetSkillLevelUpInfo(m_ItemAbilityId, level + 1) : null;
		sp_obj_Cost.SetActive(m_Next != null);
		if (m_Next != null)
		{
			sp_img_CostIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Next.ResourceItemId).Icon);
			sp_txt_Cost.text = string.Format("{0:#,##0}", MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance.GetResourceItemNumber_EventFactor(m_Next));
		}
		sp_btn_LevelUp.gameObject.SetActive(m_LevelUpBtnActive && character != null && m_Next != null);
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

			case "sp_btn_LevelUp":
				// The skill's row on the character screen levels it up, as its own price button does.
				MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
				StageSetCharacter.Instance.skillList[m_SkillIndex].LevelUpSkill(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_Next.ResourceItemId).ItemType, m_Next);
				if (PopupCallback != null)
					PopupCallback("Yes");
				break;
		}
	}
	#endregion
}
