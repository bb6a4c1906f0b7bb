namespace CustomNetwork
{
    /// <summary>
    /// Reply to a buddy link or evolution: the buddies and materials changed.
    /// </summary>
    public class BuddyEvolveInfo : CommonPacket
    {
        public int bd_tf;
        public Buddyinfo[] buddy_info;
        public MaterialInfo[] material_info;
    }
}
