using ElsarixFramework;
using UnityEngine.UI;

/// <summary>
/// One reward of a box's opening: the item's icon and count. Setting it shows it.
/// </summary>
public class ListItemResultRewardItem : ListItem
{
	public Image sp_img_ItemIcon { get; set; }
	public Text sp_txt_ItemCount { get; set; }

	public void SetInfo(ItemInfo info, int count)
	{
		gameObject.SetActive(true);
		sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(info.Icon);
		sp_txt_ItemCount.text = count.ToString();
	}
}
