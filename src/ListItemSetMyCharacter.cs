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
				else
				{
					Active_CharacterController.SetCharacterIndex(m_MyCharIndex);
				}
				foreach (ListItemSetMyCharacter row in transform.parent.GetComponentsInChildren<ListItemSetMyCharacter>())
					row.sp_obj_Select.SetActive(row.m_MyCharIndex == m_MyCharIndex);
				break;
		}
	}
}
