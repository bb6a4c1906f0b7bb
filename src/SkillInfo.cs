using System.Collections.Generic;

/// <summary>
/// A character's skills: its abilities that level up (EnhanceType SkillLevel).
/// </summary>
public class SkillInfo
{
    public List<SkillData> SkillList = new List<SkillData>();

    public class SkillData
    {
        public ItemAbilityInfo ItemAbilityData;

        public SkillData(ItemAbilityInfo itemAbilityData)
        {
            ItemAbilityData = itemAbilityData;
        }
    }
}
