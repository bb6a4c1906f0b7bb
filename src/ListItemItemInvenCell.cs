using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the inventory: its icon and number. A tap hands the item to the inventory's
/// selection and has every cell show whether it is selected.
/// </summary>
public class ListItemItemInvenCell : ListItem
{
	public Image sp_img_ItemIcon { get; set; }
	public Text sp_txt_ItemNumber { get; set; }
	public GameObject sp_obj_Select { get; set; }

	private PlayerData.UserItem m_UserItem = null;
	private StageItemInven.SelectItemFunc m_SelectItem = null;
	private StageItemInven.ActivateSelectItemsFunc m_ActivateSelectItems = null;

	/// <summary>
	/// isReused says the cell was hidden for reuse, so it shows again.
	/// </summary>
	public void SyncItemData(PlayerData.UserItem userItem, StageItemInven.SelectItemFunc selectItem, StageItemInven.ActivateSelectItemsFunc activateSelectItems, bool isReused)
	{
		m_UserItem = userItem;
		m_SelectItem = selectItem;
		m_ActivateSelectItems = activateSelectItems;
		if (isReused)
			gameObject.SetActive(true);

		sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(userItem.ItemId).Icon);
		sp_txt_ItemNumber.text = userItem.Number.ToString();
		sp_obj_Select.SetActive(false);
	}

	public void SelectItem(List<PlayerData.UserItem> selectedItems)
	{
		sp_obj_Select.SetActive(m_UserItem != null && selectedItems.Exists(item => item.ItemId == m_UserItem.ItemId));
	}

	public void ResetSelectItem()
	{
		sp_obj_Select.SetActive(false);
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Item":
				if (m_SelectItem != null)
					m_SelectItem(m_UserItem);
				if (m_ActivateSelectItems != null)
					m_ActivateSelectItems();
				break;
		}
	}
}
