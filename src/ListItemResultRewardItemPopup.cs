using ElsarixFramework;
using UnityEngine.UI;

/// <summary>
/// One reward of the result's reward popup: the item's icon, name and count.
/// </summary>
public class ListItemResultRewardItemPopup : ListItem
{
	public Image sp_img_ItemIcon { get; set; }
	public Text sp_txt_ItemName { get; set; }
	public Text sp_txt_ItemCount { get; set; }

	public void SetItem(int itemId, int count)
	{
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemId);
		sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
		sp_txt_ItemName.text = info.Name;
		sp_txt_ItemCount.text = count.ToString();
	}
}
