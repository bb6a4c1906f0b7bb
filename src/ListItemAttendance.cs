using ElsarixFramework;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One day of an attendance list: its day, its reward's icon and count, and a check once the
/// player has received it.
/// </summary>
public class ListItemAttendance : ListItem
{
	public Text sp_txt_Day { get; set; }
	public Image sp_img_ItemIcon { get; set; }
	public Text sp_txt_ItemCount { get; set; }
	public GameObject sp_obj_Received { get; set; }

	/// <summary>
	/// dayIndex counts from 0; the days before the player's received count are checked.
	/// </summary>
	public void SettingRewardInfo(AttendanceRewardInfo info, int dayIndex)
	{
		int received = (info.Type == AttendanceRewardTableMgr.AttendanceRewawrd_Type.NewbieDay7)
			? MonoSingleton<PlayerData>.instance.m_NewbieAttendanceReceiveRewardCount
			: MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount;

		sp_txt_Day.text = (dayIndex + 1).ToString();
		sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(info.ItemId).Icon);
		sp_txt_ItemCount.text = info.Value.ToString();
		sp_obj_Received.SetActive(dayIndex < received);
	}
}
