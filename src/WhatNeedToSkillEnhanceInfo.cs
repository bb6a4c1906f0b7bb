/// <summary>
/// What raising ability ItemAbilityId to Level takes: ResourceItemNumber of item ResourceItemId.
/// </summary>
[System.Serializable]
public class WhatNeedToSkillEnhanceInfo
{
    public int ItemAbilityId;
    public int Level;
    public int ResourceItemId;
    public int ResourceItemNumber;
}
