/// <summary>
/// Serializable data row for one attendance reward: its step, item and amount.
/// </summary>
[System.Serializable]
public class AttendanceRewardCSV
{
    public string   Type;
    public int      AttendanceId;
    public int      TotalStep;
    public int      Step;
    public int      ItemId;
    public int      Value;
    public int      IsGacha;
}
