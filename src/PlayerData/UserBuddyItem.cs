using System;
using CustomNetwork;

public partial class PlayerData
{
    public enum BuddyEvolveStep
    {
        Evolve01_Level3 = 3
    }

    /// <summary>
    /// An owned buddy: the character it is imprinted on, whether it is equipped, and its evolution.
    /// </summary>
    public class UserBuddyItem : UserItem
    {
        public Int64 CharacterUID;
        public int CharacterId;
        public bool IsEquiped;
        public bool IsSoulMate;
        public int EvolveLevel;
        /// <summary>
        /// True while an evolution is under way; Evolve_time is the minutes it still needs from
        /// Evolve_sDate, when the reply came.
        /// </summary>
        public bool isEvolve;
        public DateTime Evolve_sDate;
        public int Evolve_time;
        public int Level0_AbilityID;
        public int Level1_AbilityID;
        public int Level2_AbilityID;
        public int Level3_AbilityID;

        public UserBuddyItem(Buddyinfo info)
        {
            UID = info.u;
            ItemId = info.i;
            Number = 1;
            IsEquiped = info.eq == 1;
            CharacterUID = info.cu;
            CharacterId = info.ci;
            IsSoulMate = info.sm == 1;
            EvolveLevel = info.el;
            isEvolve = info.ev == 1;
            Evolve_sDate = DateTime.Now;
            Evolve_time = Math.Max(0, (int)Math.Ceiling((info.et - Evolve_sDate).TotalMinutes));
            Level0_AbilityID = info.a0;
            Level1_AbilityID = info.a1;
            Level2_AbilityID = info.a2;
            Level3_AbilityID = info.a3;
        }
    }
}
