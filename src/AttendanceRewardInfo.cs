/// <summary>
/// One day of a login reward calendar: on day Step of TotalStep, Value of item ItemId.
/// </summary>
public class AttendanceRewardInfo
{
    public AttendanceRewardTableMgr.AttendanceRewawrd_Type Type;
    public int AttendanceId;
    public int TotalStep;
    public int Step;
    public int ItemId;
    public int Value;

    public AttendanceRewardInfo(AttendanceRewardCSV csvinfo)
    {
        Type = ItemTableMgr.ParseEnum(csvinfo.Type, AttendanceRewardTableMgr.AttendanceRewawrd_Type.None);
        AttendanceId = csvinfo.AttendanceId;
        TotalStep = csvinfo.TotalStep;
        Step = csvinfo.Step;
        ItemId = csvinfo.ItemId;
        Value = csvinfo.Value;
    }
}
