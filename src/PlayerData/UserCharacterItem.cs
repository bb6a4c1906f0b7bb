/*
 * Builds an owned character from a server item record. The base UserItem takes the shared fields,
 * then the grade and limit-break count are copied. Last, the skill string is split into
 * UserCharacterSkill entries.
 */
using System;
using System.Collections.Generic;
using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// An owned character: its class (Grade), limit breaks and the levels of its skills.
    /// </summary>
    public class UserCharacterItem : UserItem
    {
        public int Grade;
        public int NumberBreakLimit;
        public List<UserCharacterSkill> CharacterSkillList = new List<UserCharacterSkill>();

        public UserCharacterItem(ServerItemInfo info) : base(info)
        {
            Grade = info.g;
            NumberBreakLimit = info.b;
            // Skills come as "abilityId:level" pairs, for example "3001:2,3002:1".
            if (!string.IsNullOrEmpty(info.sk))
            {
                // A pair without exactly one colon, such as "3001" or "3001:2:5", is skipped. A
                // part that is not a number makes int.Parse throw a FormatException, which ends
                // the whole construction.
                foreach (string pair in info.sk.Split(','))
                {
                    string[] values = pair.Split(':');
                    if (values.Length == 2)
                        CharacterSkillList.Add(new UserCharacterSkill(int.Parse(values[0]), int.Parse(values[1])));
                }
            }
        }
    }

    public class UserCharacterSkill
    {
        public int ItemAbilityId;
        public int EnhanceLevel;

        public UserCharacterSkill(int itemAbilityId, int enhanceLevel)
        {
            ItemAbilityId = itemAbilityId;
            EnhanceLevel = enhanceLevel;
        }
    }
}
