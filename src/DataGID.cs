/// <summary>
/// The design-table sheets. Each value is the sheet's id on the drive, so its file is
/// GamePath.TablePath/value.json, and a server game event names its table by it.
/// </summary>
public class DataGID
{
    public enum GameDataGID
    {
        Config = 1,
        StringConfig = 2,
        ItemLocalization = 3,
        Item = 4,
        Ability = 5,
        ItemAbility = 6,
        CharacterUpgradeValue = 7,
        Episode = 8,
        EpisodeStage = 9,
        Quest = 10,
        InGameScoreQuest = 11,
        Shop = 12,
        SpecialShop = 13,
        Gacha = 14,
        MedalShop = 15,
        AttendanceReward = 16,
        Achievement = 17,
        BuddyEvolve = 18,
        CharacterEquipment = 19,
        CharacterSound = 20,
        PlayerLevelUp = 21,
        Extract = 22,
        ExtendInven = 23,
        Ranking = 24,
        Tutorial = 25,
        WhatNeedToSkillEnhance = 26,
        Patterns = 27,
        PatternSetting = 28,
        InAppPurchase = 412188311,
        InGameDropItem = 1775114496,
        InGameRandomItem = 1781555716,
        TrialModeInGameSettingInfo = 535906890,
        TrialModeSettingInfo = 2099649605,
    }
}
