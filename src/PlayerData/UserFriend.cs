using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// A friend, or an entry of a ranking: who it is, its best score and rank, the runners, buddies
    /// and treasures it played with, and whether the player sent the friend a heart today.
    /// </summary>
    public class UserFriend
    {
        public int UserId;
        public string PlatformId = string.Empty;
        public string NickName = string.Empty;
        public string CountryCode = string.Empty;
        public int Rank;
        public long BestScroe;
        public int[] RunningCharacterIndex = new int[0];
        public int[] RelayBuddy;
        public int[] EquipItems;
        public int[] EquipItems_Level;
        public int[] EquipItems_Evolve;
        public int[] EquipItems_SlotNum;
        public bool IsSendSocialPoint;

        public UserFriend(FriendInfo info)
        {
            UserId = info.u;
            PlatformId = info.p ?? string.Empty;
            NickName = info.n ?? string.Empty;
            CountryCode = info.cc ?? string.Empty;
            Rank = info.r;
            BestScroe = info.bs;
            RunningCharacterIndex = TangentFramework.Utils.ConvertToIntList(info.rc);
            RelayBuddy = TangentFramework.Utils.ConvertToIntList(info.rb);
            EquipItems = TangentFramework.Utils.ConvertToIntList(info.ei);
            EquipItems_Level = TangentFramework.Utils.ConvertToIntList(info.el);
            EquipItems_Evolve = TangentFramework.Utils.ConvertToIntList(info.ee);
            EquipItems_SlotNum = TangentFramework.Utils.ConvertToIntList(info.es);
            IsSendSocialPoint = info.gs == 1;
        }
    }
}
