using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The login reward calendars: per type and calendar id, one reward a day.
/// </summary>
public class AttendanceRewardTableMgr : MonoSingleton<AttendanceRewardTableMgr>, ILoadData
{
    private List<AttendanceRewardInfo> m_AttendanceRewardList = new List<AttendanceRewardInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.AttendanceReward, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<AttendanceRewardCSV>(DataGID.GameDataGID.AttendanceReward, delegate (AttendanceRewardCSV[] infos)
        {
            m_AttendanceRewardList = new List<AttendanceRewardInfo>();
            foreach (AttendanceRewardCSV kv in infos)
            {
                m_AttendanceRewardList.Add(new AttendanceRewardInfo(kv));
            }
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// The calendar's days in order of Step.
    /// </summary>
    public List<AttendanceRewardInfo> GetAttendanceRewardInfoList(AttendanceRewawrd_Type type, int attendanceId)
    {
        List<AttendanceRewardInfo> list = m_AttendanceRewardList.FindAll(item => item.Type == type && item.AttendanceId == attendanceId);
        list.Sort((a, b) => a.Step.CompareTo(b.Step));
        return list;
    }

    /// <summary>
    /// The calendar's number of days; 0 for a calendar the sheet lacks.
    /// </summary>
    public int GetAttendanceRewardTotalStep(AttendanceRewawrd_Type type, int attendanceId)
    {
        AttendanceRewardInfo info = m_AttendanceRewardList.Find(item => item.Type == type && item.AttendanceId == attendanceId);
        return info == null ? 0 : info.TotalStep;
    }

    public enum AttendanceRewawrd_Type
    {
        None = 0,
        Day25,
        NewbieDay7,
    }
}
