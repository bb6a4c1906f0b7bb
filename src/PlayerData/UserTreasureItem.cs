using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// An owned treasure and the slot it is equipped in (0 when it is not equipped).
    /// </summary>
    public class UserTreasureItem : UserItem
    {
        public int EquipedSlotNumber;

        public UserTreasureItem(ServerItemInfo info) : base(info)
        {
            EquipedSlotNumber = info.s;
        }
    }
}
