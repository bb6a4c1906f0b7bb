namespace CustomNetwork
{
    /// <summary>
    /// Reply to a buddy equip or link change: bd_tf is 1 when it was done.
    /// </summary>
    public class BuddyBehaviorinfo : CommonPacket
    {
        public int bd_tf;
    }
}
