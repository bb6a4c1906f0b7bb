/*
 * Shows the attendance reward popup: init fills the localized labels, builds one list item for
 * each Day25 reward entry of the player's attendance id, and shows the received-reward count. It
 * also stores that count and id in PlayerPrefs when either one has changed. The callback passed to
 * OnPopupOpened gets "No" when Close is clicked and again whenever the popup object is disabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using ElsarixFramework;
using System.Collections.Generic;

public class StageAttendance : Stage
{
	#region Editor
	public Text sp_txt_Title { get; set; }
	public Text sp_txt_DayInfo { get; set; }
	public Text sp_txt_Daycount { get; set; }
	public GameObject sp_obj_Holder { get; set; }
	public Text sp_txt_TouchInfo { get; set; }
	public Text sp_txt_d25Info { get; set; }
	#endregion

	/// <summary>
	/// Holds one ListItemAttendance per reward entry, created under sp_obj_Holder, and item index
	/// matches the entry's position in the reward list.
	/// </summary>
	ListItemManager<ListItemAttendance> m_DayList = new ListItemManager<ListItemAttendance>();

	#region EngineEvents

	public override void	init ()
	{
		this.LocalInit();
		this.SettingDayList();
		// Keeps the last seen reward count and attendance id in PlayerPrefs, and writes both only
		// when either value differs from the stored one.
		if(PlayerPrefs.GetInt("GetAttendance") != MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount || PlayerPrefs.GetInt("GetAttendanceID") != MonoSingleton<PlayerData>.instance.m_AttendanceId)
		{
			PlayerPrefs.SetInt("GetAttendance",MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount);
			PlayerPrefs.SetInt("GetAttendanceID",MonoSingleton<PlayerData>.instance.m_AttendanceId);
		}
	}

	public override void	OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
		// Stored so that Close and OnDisable can answer the opener with "No".
		this.PopupCallback = callback;

		BuildUI.Instance.SetCanvasSortOder(gameObject.name);
	}

	#endregion

	protected override void setVariable()
	{

	}

	#region UIEvents
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent (go);

		switch (go.name) 
		{
		case "Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup();
			{
				if (this.PopupCallback != null)
					this.PopupCallback("No");
			}
			break;
		}
	}

	private void LocalInit()
	{
		sp_txt_Title.text = LocalizationMgr.GetMessage(PopupText_Ch.PopupText_Ch_AttendanceTitle);
		sp_txt_DayInfo.text = LocalizationMgr.GetMessage(PopupText_Ch.PopupText_Ch_AttendanceDayCountText);
		sp_txt_TouchInfo.text = LocalizationMgr.GetMessage(PopupText_Ch.PopupText_Ch_AttendanceTouchInfo);
		sp_txt_d25Info.text = LocalizationMgr.GetMessage(PopupText_Ch.PopupText_Ch_AttendanceD25Info);
	}

	private void SettingDayList()
	{
		int AttendanceId = MonoSingleton<PlayerData>.instance.m_AttendanceId;
		int step = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardTotalStep(AttendanceRewardTableMgr.AttendanceRewawrd_Type.Day25,AttendanceId);
		// With no Day25 steps for this id, no list items are created and only the count label is
		// set.
		if(step > 0)
		{
			int count = 0;
			List<AttendanceRewardInfo> reward = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardInfoList(AttendanceRewardTableMgr.AttendanceRewawrd_Type.Day25,AttendanceId);
			foreach(AttendanceRewardInfo item in reward)
			{
				// The list is read at index count just below, so an item is added here whenever
				// the list already holds at least count items.
				if(m_DayList.GetList().Count >= count )
				{
					m_DayList.Add(sp_obj_Holder,"ListItemAttendance");
				}
				m_DayList.GetList()[count].SettingRewardInfo(item,count);
				count++;
			}
		}
		sp_txt_Daycount.text = MonoSingleton<PlayerData>.instance.m_AttendanceReceiveRewardCount.ToString();
	}

	/// <summary>
	/// Sends "No" every time the popup is disabled, including after Close has already sent "No".
	/// </summary>
	private void OnDisable()
	{
		if(this.PopupCallback != null)
			this.PopupCallback("No");
	}

	#endregion
}
