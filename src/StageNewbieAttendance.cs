/*
 * Newbie attendance popup: init sets localized texts, builds one list row per reward of the
 * NewbieDay7 table group 1 and shows the received-reward count. It then copies that count into the
 * "GetNewbieAttendance" PlayerPrefs key. The Close button reports "No" to the caller, and so does
 * disabling the component.
 */
using UnityEngine;
using UnityEngine.UI;

using ElsarixFramework;

using System;
using System.Collections;
using System.Collections.Generic;

public class StageNewbieAttendance : Stage
{


    #region Component
    public Text sp_txt_Title { get; set; }
    public Text sp_txt_DayInfo { get; set; }
    public Text sp_txt_Daycount { get; set; }
    public GameObject sp_obj_Holder { get; set; }
    public Text sp_txt_TouchInfo { get; set; }
    #endregion

    private ListItemManager<ListItemAttendance> m_DayList = new ListItemManager<ListItemAttendance>();

    public override void init()
    {
        LocalInit();
        SettingDayList();
        // Writes the key only when it differs, leaving the stored value equal to the count read at
        // this init.
        if (PlayerPrefs.GetInt("GetNewbieAttendance") != MonoSingleton<PlayerData>.instance.m_NewbieAttendanceReceiveRewardCount)
        {
            PlayerPrefs.SetInt("GetNewbieAttendance", MonoSingleton<PlayerData>.instance.m_NewbieAttendanceReceiveRewardCount);
        }
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }


    protected override void setVariable()
    {
    }


    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Close":
                StageMgr.instance.CloseCurPopup();
                if (PopupCallback != null) PopupCallback("No");
                break;
        }
    }

    private void LocalInit()
    {
        sp_txt_Title.text = LocalizationMgr.GetMessage(12355);
        sp_txt_DayInfo.text = LocalizationMgr.GetMessage(11405);
        sp_txt_TouchInfo.text = LocalizationMgr.GetMessage(11406);
    }

    private void SettingDayList()
    {
        int total = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardTotalStep(AttendanceRewardTableMgr.AttendanceRewawrd_Type.NewbieDay7, 1);
        // With no steps in the table no rows are built, but the day count is still shown.
        if (total > 0)
        {
            int index = 0;
            List<AttendanceRewardInfo> clone = MonoSingleton<AttendanceRewardTableMgr>.instance.GetAttendanceRewardInfoList(AttendanceRewardTableMgr.AttendanceRewawrd_Type.NewbieDay7, 1);
            foreach (AttendanceRewardInfo item in clone)
            {
                if (m_DayList.GetList().Count >= index)
                {
                    m_DayList.Add(sp_obj_Holder, "ListItemAttendance");
                }
                // Each row gets its reward info and its zero-based position.
                m_DayList.GetList()[index].SettingRewardInfo(item, index);
                index++;
            }
        }
        sp_txt_Daycount.text = MonoSingleton<PlayerData>.instance.m_NewbieAttendanceReceiveRewardCount.ToString();
    }

    /// <summary>
    /// Runs whenever the popup object is disabled, so the caller gets "No" however the popup goes
    /// away.
    /// </summary>
    private void OnDisable()
    {
        if (PopupCallback != null) PopupCallback("No");
    }
}
