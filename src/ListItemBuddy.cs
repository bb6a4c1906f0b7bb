using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One buddy of the inventory's buddy tab. A tap makes it the inventory's selected buddy and shows
/// it in the inventory's panel, which the selected buddy's row redraws as it is filled again.
/// </summary>
public class ListItemBuddy : ListItem
{
	public Image sp_img_BuddyIcon { get; set; }
	public GameObject sp_obj_Equiped { get; set; }
	public GameObject sp_obj_SeletImg { get; set; }

	private PlayerData.UserBuddyItem m_BuddyInfo = null;

	public void SetBuddySell(PlayerData.UserBuddyItem buddy)
	{
		m_BuddyInfo = buddy;
		gameObject.SetActive(true);
		sp_img_BuddyIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(buddy.ItemId).Icon);
		sp_obj_Equiped.SetActive(buddy.IsEquiped);
		sp_obj_SeletImg.SetActive(StageItemInven.SelectUserBuddySell == this);
		if (StageItemInven.SelectUserBuddySell == this && StageItemInven.m_SelectBuddyInfo != null)
			StageItemInven.m_SelectBuddyInfo(buddy);
	}

	public PlayerData.UserBuddyItem GetSelectBuddyInfo()
	{
		return m_BuddyInfo;
	}

	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);

		switch (go.name)
		{
			case "Button_Buddy":
				if (StageItemInven.SelectUserBuddySell != null)
					StageItemInven.SelectUserBuddySell.sp_obj_SeletImg.SetActive(false);
				StageItemInven.SelectUserBuddySell = this;
				sp_obj_SeletImg.SetActive(true);
				if (StageItemInven.m_SelectBuddyInfo != null)
					StageItemInven.m_SelectBuddyInfo(m_BuddyInfo);
				break;
		}
	}
}
