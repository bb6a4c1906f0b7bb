/*
 * SetBuddyItem must be called first. It stores the buddy and fills the icon, the name and the
 * equipped mark from the item table. A tap on "Button_Buddy" then makes this row
 * StageSetCharacter's selection and asks PlayerDataMgr to equip the buddy to the character it
 * belongs to. The mark is turned on and the character view refreshed only once the server reports
 * success.
 */
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One buddy imprinted to the character shown in the character screen. A tap equips it to that
/// character.
/// </summary>
public class ListItemSetMyBuddy : ListItem
{
	public Image sp_img_BuddyIcon { get; set; }
	public Text sp_txt_BuddyName { get; set; }
	public GameObject sp_obj_Equiped { get; set; }

	private PlayerData.UserBuddyItem m_BuddyInfo = null;

	public void SetBuddyItem(PlayerData.UserBuddyItem buddy)
	{
		m_BuddyInfo = buddy;
		// The item id of the buddy picks the item table row that gives the icon sprite and the
		// name.
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.ItemId);
		sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
		sp_txt_BuddyName.text = info.Name;
		sp_obj_Equiped.SetActive(buddy.IsEquiped);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Buddy":
				// Set before the checks, so tapping an equipped buddy or one whose character is
				// not found still selects this row.
				StageSetCharacter.SelectBuddyItem = this;
				PlayerData.UserCharacterItem character = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(m_BuddyInfo.CharacterId);
				// No request when the character is not in the player's data or the buddy is
				// already equipped.
				if (character == null || m_BuddyInfo.IsEquiped)
					break;
				MonoSingleton<PlayerDataMgr>.instance.EquipBuddy(character.UID, m_BuddyInfo.UID, (p, success) =>
				{
					if (success)
					{
						// Only this row's mark is turned on; no other row's mark is changed here.
						sp_obj_Equiped.SetActive(true);
						StageSetCharacter.Instance.ChageCharacter(character.ItemId);
					}
				});
				break;
		}
	}
}
