namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetBuddyList and GetEvolveCompleteBuddy.
    /// </summary>
    public class BuddyList : CommonPacket
    {
        public Buddyinfo[] buddyList;
    }
}
