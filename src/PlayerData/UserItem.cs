using System;
using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// One owned item: a material or consumable stack, or (through the derived classes) a
    /// character, treasure or buddy with its own UID.
    /// </summary>
    public class UserItem
    {
        public Int64 UID;
        public int ItemId;
        public int Number;
        public int EnhanceLevel;
        public int IsEvolve;

        public UserItem()
        {
        }

        public UserItem(int itemId, int number)
        {
            ItemId = itemId;
            Number = number;
        }

        public UserItem(int itemId, Int64 uid)
        {
            ItemId = itemId;
            UID = uid;
            Number = 1;
        }

        public UserItem(ServerItemInfo info)
        {
            UID = info.u;
            ItemId = info.i;
            Number = info.n;
            EnhanceLevel = info.l;
            IsEvolve = info.e;
        }

        public UserItem(MaterialInfo info)
        {
            ItemId = info.i;
            Number = info.n;
        }

        public UserItem(ConsumableItemInfo info)
        {
            UID = info.u;
            ItemId = info.i;
            Number = info.n;
        }
    }
}
