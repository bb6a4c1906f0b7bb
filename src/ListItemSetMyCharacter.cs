using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One character of a character list: its icon, a lock while the player does not own it, a mark
/// on the character shown, and an alarm the character screen sets. A tap shows the character in
/// the character screen, picks it in the lobby's relay choice, or hands it to the inventory's
/// imprinting.
/// </summary>
public class ListItemSetMyCharacter : ListItem
{
	public Image sp_img_CharIcon { get; set; }
	public GameObject sp_obj_Lock { get; set; }
	public GameObject sp_obj_Select { get; set; }
	public GameObject sp_obj_ItemAlarm { get; set; }

	/// <summary>
	/// The character's item id.
	/// </summary>
	public int m_MyCharIndex = 0;

	private bool m_bHasCharacter = false;

	public void SetCharIndex(int itemId)
	{
		m_MyCharIndex = itemId;
	}

	public void SetHasCharacter(bool hasCharacter)
	{
		m_bHasCharacter = hasCharacter;
	}

	/// <summary>
	/// Draws the row for the character set last.
	/// </summary>
	public void SelectCharacter()
	{
		sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(m_MyCharIndex).Icon);
		sp_obj_Lock.SetActive(!m_bHasCharacter);
		sp_obj_Select.SetActive(m_MyCharIndex == Active_CharacterController.GetCharacterIndex());
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Character":
				Stage stage = GetComponentInParent<Stage>();
				if (stage is StageItemInven)
				{
					MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharImPrinting", MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(m_MyCharIndex));
					break;
				}
				if (stage is StageSetCharacter)
				{
					StageSetCharacter.Instance.characterIndex = m_MyCharIndex;
					StageSetCharacter.Instance.SetButtonState(null);
					StageSetCharacter.Instance.ChageCharacter(m_MyCharIndex);
					StageSetCharacter.Instance.SetCharacterInfo();
					StageSetCharacter.Instance.RefreshScrollItem_CharSkill();
				}
				else if (!SelectRunner((int)StageLobby.instance.m_NowSelectTagCharacter))
				{
					break;
				}
				foreach (ListItemSetMyCharacter row in transform.parent.GetComponentsInChildren<ListItemSetMyCharacter>())
					row.sp_obj_Select.SetActive(row.m_MyCharIndex == m_MyCharIndex);
				break;
		}
	}

	/// <summary>
	/// The lobby's relay choice puts the character in the slot opened (0 the 1st runner shown, 1
	/// and 2 the relay slots), as the character screen's runner buttons do: out of any other relay
	/// slot, and a relay runner never the 1st runner. True when the 1st runner shown changed.
	/// </summary>
	bool SelectRunner(int runner)
	{
		List<PlayerData.UserCharacterItem> relays = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
		if (runner > 0 && m_MyCharIndex == Active_CharacterController.GetCharacterIndex())
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50079)), str => { });
			return false;
		}
		int searchindex = relays.FindIndex(item => item != null && item.ItemId == m_MyCharIndex);
		if (searchindex > -1)
			relays[searchindex] = null;
		if (runner > 0)
		{
			relays[runner - 1] = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(m_MyCharIndex);
			return false;
		}
		Active_CharacterController.SetCharacterIndex(m_MyCharIndex);
		return true;
	}
}
