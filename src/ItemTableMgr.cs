using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// The item table and the abilities that hang off its items: items by id, abilities by id, each
/// item's abilities (ItemAbility rows, joined to their Ability row) and the character upgrade caps.
/// </summary>
public partial class ItemTableMgr : MonoSingleton<ItemTableMgr>, ILoadData
{
    private Dictionary<int, ItemInfo> m_ItemTable = new Dictionary<int, ItemInfo>();
    private Dictionary<int, AbilityInfo> m_AbilityTable = new Dictionary<int, AbilityInfo>();
    private Dictionary<int, List<ItemAbilityInfo>> m_ItemAbilityTable = new Dictionary<int, List<ItemAbilityInfo>>();
    private List<CharacterUpgradeValueInfo> m_CharacterUpgradeValueList = new List<CharacterUpgradeValueInfo>();
    private Dictionary<int, SkillInfo> m_CharacterSkillTable = new Dictionary<int, SkillInfo>();
    private Dictionary<int, CharacterStatInfo> m_CharacterStatTable = new Dictionary<int, CharacterStatInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        LoadDataMgr loader = MonoSingleton<LoadDataMgr>.instance;
        loader.AddToILoadDataList(DataGID.GameDataGID.Item, this);
        loader.LoadSheet<ItemCSV>(DataGID.GameDataGID.Item, delegate (ItemCSV[] infos)
        {
            m_ItemTable = new Dictionary<int, ItemInfo>();
            foreach (ItemCSV kv in infos)
            {
                m_ItemTable[kv.ItemId] = new ItemInfo(kv);
            }
        });
        loader.LoadSheet<AbilityCSV>(DataGID.GameDataGID.Ability, delegate (AbilityCSV[] infos)
        {
            m_AbilityTable = new Dictionary<int, AbilityInfo>();
            foreach (AbilityCSV kv in infos)
            {
                m_AbilityTable[kv.AbilityId] = new AbilityInfo(kv);
            }
        });
        loader.LoadSheet<ItemAbilityCSV>(DataGID.GameDataGID.ItemAbility, delegate (ItemAbilityCSV[] infos)
        {
            m_ItemAbilityTable = new Dictionary<int, List<ItemAbilityInfo>>();
            foreach (ItemAbilityCSV kv in infos)
            {
                if (!m_ItemAbilityTable.ContainsKey(kv.ItemId))
                {
                    m_ItemAbilityTable[kv.ItemId] = new List<ItemAbilityInfo>();
                }
                m_ItemAbilityTable[kv.ItemId].Add(new ItemAbilityInfo(kv));
            }
        });
        loader.LoadSheet<CharacterUpgradeValueCSV>(DataGID.GameDataGID.CharacterUpgradeValue, delegate (CharacterUpgradeValueCSV[] infos)
        {
            m_CharacterUpgradeValueList = new List<CharacterUpgradeValueInfo>();
            foreach (CharacterUpgradeValueCSV kv in infos)
            {
                m_CharacterUpgradeValueList.Add(new CharacterUpgradeValueInfo(kv));
            }
        });
    }

    /// <summary>
    /// Items take their translated names, abilities their translated descriptions; the others keep
    /// the sheet's.
    /// </summary>
    public void BeforehandTranslate()
    {
        ItemLocalizationTableMgr localization = MonoSingleton<ItemLocalizationTableMgr>.instance;
        foreach (ItemInfo item in m_ItemTable.Values)
        {
            string name = localization.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemName, item.ItemId);
            if (name != string.Empty)
            {
                item.Name = name;
            }
        }
        foreach (List<ItemAbilityInfo> abilities in m_ItemAbilityTable.Values)
        {
            foreach (ItemAbilityInfo ability in abilities)
            {
                string description = localization.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, ability.ItemAbilityId);
                if (description != string.Empty)
                {
                    ability.AbilitySkillDescription = description;
                }
            }
        }
    }

    /// <summary>
    /// Joins each ItemAbility row to its Ability row and its item, and builds each character's
    /// skills (its SkillLevel abilities) and stats (its abilities that name a stat).
    /// </summary>
    public void SetInCludeData()
    {
        m_CharacterSkillTable.Clear();
        m_CharacterStatTable.Clear();
        foreach (KeyValuePair<int, List<ItemAbilityInfo>> kv in m_ItemAbilityTable)
        {
            SkillInfo skill = new SkillInfo();
            CharacterStatInfo stat = new CharacterStatInfo();
            foreach (ItemAbilityInfo ability in kv.Value)
            {
                m_AbilityTable.TryGetValue(ability.AbilityId, out ability.Ability);
                if (ability.EnhanceType == ItemAbility_EnhanceType.SkillLevel)
                {
                    skill.SkillList.Add(new SkillInfo.SkillData(ability));
                }
                if (ability.Ability != null && ability.Ability.StatType != StatType.None)
                {
                    stat.StatList[ability.Ability.StatType] = ability;
                }
            }
            m_CharacterSkillTable[kv.Key] = skill;
            m_CharacterStatTable[kv.Key] = stat;

            ItemInfo item = GetItemData(kv.Key);
            if (item != null)
            {
                item.ListItemAbility = kv.Value;
                item.ListTreasureEvolveResult = kv.Value.FindAll(ability => ability.OpenIfEvolved == 1);
            }
        }
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    #region Item
    /// <summary>
    /// Null for an id the table does not hold.
    /// </summary>
    public ItemInfo GetItemData(int itemId)
    {
        ItemInfo info = null;
        m_ItemTable.TryGetValue(itemId, out info);
        return info;
    }

    public List<ItemInfo> GetItemsByType(ItemInfo_ItemType type)
    {
        return new List<ItemInfo>(m_ItemTable.Values).FindAll(item => item.ItemType == type);
    }

    public ItemInfo GetItemInfoByPrefabName(string prefabName)
    {
        return new List<ItemInfo>(m_ItemTable.Values).Find(item => item.PrefabName == prefabName);
    }

    /// <summary>
    /// The items that need this one to evolve, that is, the treasures it evolves into.
    /// </summary>
    public List<ItemInfo> GetTreasureEvolvedListFromThis(int itemId)
    {
        return new List<ItemInfo>(m_ItemTable.Values).FindAll(item => item.ListWhatNeedToEvolve_Coin.Exists(need => need.SourceItemId == itemId));
    }

    /// <summary>
    /// The character whose evolution takes this piece; 0 when no character does.
    /// </summary>
    public int GetCharacterIdByCharacterPieceId(int pieceId)
    {
        ItemInfo character = GetItemsByType(ItemInfo_ItemType.Character).Find(item => item.ListWhatNeedToEvolve_Coin.Exists(need => need.SourceItemId == pieceId));
        return character == null ? 0 : character.ItemId;
    }

    /// <summary>
    /// The icon of the runner a character treasure's ability names; null when it names none.
    /// </summary>
    public Sprite GetRunnerTreasureCharIcon(AbilityInfo ability)
    {
        ItemInfo character = ability == null ? null : GetItemData(ability.CharacterId);
        return character == null ? null : MonoSingleton<DataMgr>.instance.GetSprite(character.Icon);
    }
    #endregion

    #region Ability
    public AbilityInfo GetAbilityData(int abilityId)
    {
        AbilityInfo info = null;
        m_AbilityTable.TryGetValue(abilityId, out info);
        return info;
    }

    public Dictionary<int, List<ItemAbilityInfo>> GetItemAbilityTable()
    {
        return m_ItemAbilityTable;
    }

    /// <summary>
    /// The item's abilities; an empty list for an item with none.
    /// </summary>
    public List<ItemAbilityInfo> GetItemAbilityData(int itemId)
    {
        return m_ItemAbilityTable.ContainsKey(itemId) ? m_ItemAbilityTable[itemId] : new List<ItemAbilityInfo>();
    }

    /// <summary>
    /// The ItemAbilityId that gives the item this ability; 0 when it has no such ability.
    /// </summary>
    public int GetItemAbilityId(int itemId, int abilityId)
    {
        ItemAbilityInfo info = GetItemAbilityData(itemId).Find(item => item.AbilityId == abilityId);
        return info == null ? 0 : info.ItemAbilityId;
    }

    /// <summary>
    /// The item's ability with this effect, as an in-game item (a coin, a score item) yields it.
    /// </summary>
    public ItemAbilityInfo GetAbilityValueInGameItem(int itemId, Ability_Effect effect)
    {
        return GetItemAbilityData(itemId).Find(item => item.Ability != null && item.Ability.Effect == effect);
    }

    /// <summary>
    /// The values of the abilities with this effect that the character and its companion item
    /// (0 for none) add to a run's result, whose total is value.
    /// </summary>
    public List<ItemAbilityValueInfo> GetAdditiveAbilityList(int characterId, int subItemId, Ability_Effect effect, long value, Ability_TriggerCondition condition = Ability_TriggerCondition.None)
    {
        List<ItemAbilityValueInfo> list = new List<ItemAbilityValueInfo>();
        foreach (int itemId in new int[] { characterId, subItemId })
        {
            foreach (ItemAbilityInfo ability in GetItemAbilityData(itemId))
            {
                if (ability.Ability != null && ability.Ability.Effect == effect && ability.Ability.TriggerCondition == condition)
                {
                    list.Add(ability.GetAbilityValueInfo());
                }
            }
        }
        return list;
    }

    public SkillInfo GetCharacterSkill(int characterId)
    {
        return m_CharacterSkillTable.ContainsKey(characterId) ? m_CharacterSkillTable[characterId] : new SkillInfo();
    }

    public CharacterStatInfo GetCharacterStat(int characterId)
    {
        return m_CharacterStatTable.ContainsKey(characterId) ? m_CharacterStatTable[characterId] : new CharacterStatInfo();
    }

    /// <summary>
    /// The skill level cap of a character's ability at the character's grade; 0 when the upgrade
    /// table has no row for it.
    /// </summary>
    public int GetCharacterUpgradeMaxLevel(int itemId, int itemAbilityId, int grade)
    {
        CharacterUpgradeValueInfo info = m_CharacterUpgradeValueList.Find(item => item.ItemId == itemId && item.ItemAbilityId == itemAbilityId && item.Grade == grade);
        return info == null ? 0 : info.MaxLevel;
    }
    #endregion

    /// <summary>
    /// The enum member a sheet cell names, or fallback when it names none.
    /// </summary>
    public static T ParseEnum<T>(string name, T fallback) where T : struct
    {
        return TangentFramework.Utils.IsEnumParseName(typeof(T), name) ? (T)System.Enum.Parse(typeof(T), name) : fallback;
    }

    #region enum
    /// <summary>
    /// A currency type plus one is its item id (Coin is item 1, Cash item 2), as the shops and the
    /// character screen read it.
    /// </summary>
    public enum ItemInfo_ItemType
    {
        Coin = 0,
        Cash,
        Stamina,
        Medal,
        Money,
        Character,
        Buddy,
        Treasure,
        Material,
        ExpPotion,
        ConsumableItem,
        TiketGacha,
        OnlyGacha,
        InGameCoin,
        InGameScore,
        Object,
        Enemy,
        None,
    }

    /// <summary>
    /// Item ids of the currencies.
    /// </summary>
    public enum ItemType
    {
        DIA = 2,
    }

    public enum ItemGrade
    {
        Common = 0,
        Rare = 1,
        Unique = 2,
        Epic = 3,
    }

    public enum ItemAbility_EnhanceType
    {
        None = 0,
        SkillLevel,
    }

    public enum Ability_Effect
    {
        None = 0,
        AddHp,
        AddSpeed,
        ChangeHp,
        ChangeMoney,
        ChangeScore,
        AddCoinYield,
        AddScoreYield,
        AddTeamExp,
        AddCoinYieldDuringIngame,
        AddScoreYieldDuringIngame,
        AddCoinItemYieldDuringIngame,
        AddScoreItemYieldDuringIngame,
        AddTagHPRecovery,
        ScoreMagnet,
        Revival,
        CharacterMatchScore,
        CharacterScoreMatchBonus,
        WheatherEffectDeffence,
    }

    public enum Ability_TriggerType
    {
        None = 0,
        EffectiveWhileHave,
    }

    public enum Ability_TriggerCondition
    {
        None = 0,
        Behavior_Click,
        Behavior_Press,
        Behavior_Tag,
        Behavior_TagAction,
    }

    public enum StatType
    {
        None = 0,
        HP,
        Damage,
        Armor,
        Speed,
        ReduceHPSpeed,
        AttackRange,
        CriticalChance,
        Score,
    }

    public enum CharacterType
    {
        None = 0,
        Finn,
        Jake,
        Bublegum,
        Marceline,
        Flame,
        LemonGrab,
        Fionna,
        Cake,
        Marshalllee,
        HuntressWizard,
        IceKing,
    }

    /// <summary>
    /// The character an item belongs to, by the name the sheet gives.
    /// </summary>
    public enum OriginalCharacter
    {
        None = 0,
        Finn,
        Jake,
        burble,
        Marceline,
        flameprincess,
        lemongrab,
        Fionna,
        Cake,
        Marshalllee,
        HuntressWizard,
        IceKing,
    }
    #endregion
}
