namespace CustomNetwork
{
    /// <summary>
    /// Attendance state: reward id, days received and newbie days received.
    /// </summary>
    public class AttendanceReward
    {
        public int i;
        public int r;
        public int r7;
    }
}
