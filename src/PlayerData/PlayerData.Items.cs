using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ElsarixFramework;
using CustomNetwork;

public partial class PlayerData
{
    #region Characters
    List<UserCharacterItem> m_CharacterList = new List<UserCharacterItem>();
    public Int64 m_CurCharacterUID;
    /// <summary>
    /// The relay characters' item ids in slot order, 0 for an empty slot.
    /// </summary>
    public int[] m_CurCharacterItemIDs = new int[0];
    public List<UserCharacterItem> m_RelayCharacterList = new List<UserCharacterItem>();
    /// <summary>
    /// The character that a revive or relay switched to in the current run.
    /// </summary>
    public int m_RelayCharacterId;
    public int m_BMOMapCharacterId;
    Dictionary<int, GameObject> m_dicDisplayedCharacter = new Dictionary<int, GameObject>();

    public List<UserCharacterItem> GetUserCharacterList()
    {
        return m_CharacterList;
    }

    public UserCharacterItem GetUserCharacterInfo(int itemId)
    {
        return m_CharacterList.Find(item => item.ItemId == itemId);
    }

    public UserCharacterItem GetCharacter(Int64 uid)
    {
        return m_CharacterList.Find(item => item.UID == uid);
    }

    public int GetCharacterID(Int64 uid)
    {
        UserCharacterItem item = GetCharacter(uid);
        return item != null ? item.ItemId : 0;
    }

    public Int64 GetCharacterUID(int itemId)
    {
        UserCharacterItem item = GetUserCharacterInfo(itemId);
        return item != null ? item.UID : 0;
    }

    public int GetCurCharacterID()
    {
        return GetCharacterID(m_CurCharacterUID);
    }

    public UserCharacterSkill GetUserCharacterSkill(int characterId, int itemAbilityId)
    {
        UserCharacterItem item = GetUserCharacterInfo(characterId);
        if (item == null)
            return null;
        return item.CharacterSkillList.Find(skill => skill.ItemAbilityId == itemAbilityId);
    }

    /// <summary>
    /// Rebuilds the relay line-up from m_CurCharacterItemIDs; an id the player does not own
    /// leaves its slot empty.
    /// </summary>
    public void SetRelayCharacterList()
    {
        m_RelayCharacterList = new List<UserCharacterItem>();
        for (int i = 0; i < m_CurCharacterItemIDs.Length; i++)
        {
            m_RelayCharacterList.Add(m_CurCharacterItemIDs[i] != 0 ? GetUserCharacterInfo(m_CurCharacterItemIDs[i]) : null);
        }
    }

    /// <summary>
    /// The main character and the relay slots, for example "101,105,0".
    /// </summary>
    public string GetChooseCharacters()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(GetCurCharacterID());
        for (int i = 0; i < m_RelayCharacterList.Count; i++)
        {
            builder.Append(",");
            builder.Append(m_RelayCharacterList[i] != null ? m_RelayCharacterList[i].ItemId : 0);
        }
        return builder.ToString();
    }

    /// <summary>
    /// A ranking entry can name a character the table no longer has; the default character is
    /// shown in its place.
    /// </summary>
    public int CheckCharacterIcon(int characterId)
    {
        if (MonoSingleton<ItemTableMgr>.instance.GetItemData(characterId) == null)
            return MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DefaultCharacterId");
        return characterId;
    }

    public Dictionary<int, GameObject> GetdicDisplayedCharacter()
    {
        return m_dicDisplayedCharacter;
    }

    public void SetdicDisplayedCharacter(Dictionary<int, GameObject> dicDisplayedCharacter)
    {
        m_dicDisplayedCharacter = dicDisplayedCharacter;
    }

    /// <summary>
    /// The items that the character's evolution still lacks, each with the missing count. The
    /// coin and cash prices (source ids 1 and 2) are checked by the caller.
    /// </summary>
    public List<UserItem> GetNotEnoughEvolveItemList(UserItem character, bool isCoin)
    {
        List<UserItem> notEnough = new List<UserItem>();
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(character.ItemId);
        List<WhatNeedToEvolveInfo> needs = isCoin ? info.ListWhatNeedToEvolve_Coin : info.ListWhatNeedToEvolve_Cash;
        foreach (WhatNeedToEvolveInfo need in needs)
        {
            if (need.SourceItemId == 1 || need.SourceItemId == 2)
                continue;
            UserItem have = GetUserItem(need.SourceItemId);
            int number = have != null ? have.Number : 0;
            if (number < need.ItemValue)
                notEnough.Add(new UserItem(need.SourceItemId, need.ItemValue - number));
        }
        return notEnough;
    }
    #endregion

    #region Treasures
    List<UserTreasureItem> m_TreasureList = new List<UserTreasureItem>();
    List<UserTreasureItem> m_EquipTreasureList = new List<UserTreasureItem>();
    public int m_TreasureInvenNumber;
    public int m_TreasureSlotNumber;
    public int m_ExtendTreasureInvenNumber;
    public int m_RunnerTreasureSlotOpened;

    public List<UserTreasureItem> GetUserTreasureList()
    {
        return m_TreasureList;
    }

    public UserTreasureItem GetUserTreasureInfo(Int64 uid)
    {
        return m_TreasureList.Find(item => item.UID == uid);
    }

    /// <summary>
    /// The equipped treasures in slot order.
    /// </summary>
    public List<UserTreasureItem> GetEquipUserTreasureList()
    {
        return m_EquipTreasureList;
    }

    public void SyncUserEquipTreasure(ServerItemInfo[] items)
    {
        m_EquipTreasureList = m_TreasureList.FindAll(item => item.EquipedSlotNumber > 0);
        m_EquipTreasureList.Sort((a, b) => a.EquipedSlotNumber.CompareTo(b.EquipedSlotNumber));
    }

    /// <summary>
    /// The equipped treasures' UIDs as one comma list, for example "12,40".
    /// </summary>
    public string ConvertEquipTreasureIdToString(List<UserTreasureItem> treasures)
    {
        List<string> ids = treasures.ConvertAll(item => item.UID.ToString());
        return string.Join(",", ids.ToArray());
    }
    #endregion

    #region Materials, consumables and other items
    List<UserItem> m_MaterialList = new List<UserItem>();
    List<UserItem> m_ConsumableList = new List<UserItem>();

    public List<UserItem> GetUserMaterialList()
    {
        return m_MaterialList;
    }

    public UserItem GetUserMaterialInfo(int itemId)
    {
        return m_MaterialList.Find(item => item.ItemId == itemId);
    }

    public List<UserItem> GetUserConsumableList()
    {
        return m_ConsumableList;
    }

    /// <summary>
    /// Any owned item by its item id: a character, treasure, buddy, material or consumable.
    /// </summary>
    public UserItem GetUserItem(int itemId)
    {
        UserItem item = GetUserCharacterInfo(itemId);
        if (item == null) item = m_TreasureList.Find(t => t.ItemId == itemId);
        if (item == null) item = m_UserBuddyList.Find(b => b.ItemId == itemId);
        if (item == null) item = GetUserMaterialInfo(itemId);
        if (item == null) item = m_ConsumableList.Find(c => c.ItemId == itemId);
        return item;
    }

    /// <summary>
    /// A material from a reply replaces the held stack of the same item, or is added.
    /// </summary>
    public void AddMaterial(UserItem material)
    {
        int index = m_MaterialList.FindIndex(item => item.ItemId == material.ItemId);
        if (index >= 0)
            m_MaterialList[index] = material;
        else
            m_MaterialList.Add(material);
    }

    /// <summary>
    /// Replaces the whole list of one kind with the server's; a null list empties it.
    /// </summary>
    public void SyncUserItem(ServerItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        if (items == null)
            items = new ServerItemInfo[0];
        switch (type)
        {
            case ItemTableMgr.ItemInfo_ItemType.Character:
                m_CharacterList = new List<ServerItemInfo>(items).ConvertAll(item => new UserCharacterItem(item));
                SetRelayCharacterList();
                break;
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                m_TreasureList = new List<ServerItemInfo>(items).ConvertAll(item => new UserTreasureItem(item));
                break;
        }
    }

    public void SyncUserItem(MaterialInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        m_MaterialList = items == null ? new List<UserItem>() : new List<MaterialInfo>(items).ConvertAll(item => new UserItem(item));
    }

    public void SyncUserItem(ConsumableItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        m_ConsumableList = items == null ? new List<UserItem>() : new List<ConsumableItemInfo>(items).ConvertAll(item => new UserItem(item));
    }

    /// <summary>
    /// The request form of an extraction: the item ids, and for each item its UID (a treasure)
    /// or its count (a stack), as two parallel comma lists.
    /// </summary>
    public List<string> ConvertItemIdToStringList(List<UserItem> items)
    {
        List<string> ids = items.ConvertAll(item => item.ItemId.ToString());
        List<string> values = items.ConvertAll(item => item.UID != 0 ? item.UID.ToString() : item.Number.ToString());
        return new List<string> { string.Join(",", ids.ToArray()), string.Join(",", values.ToArray()) };
    }
    #endregion

    #region Buddies
    List<UserBuddyItem> m_UserBuddyList = new List<UserBuddyItem>();

    public List<UserBuddyItem> GetUserBuddyList()
    {
        return m_UserBuddyList;
    }

    public UserBuddyItem GetBuddyDataByUID(Int64 uid)
    {
        return m_UserBuddyList.Find(item => item.UID == uid);
    }

    public UserBuddyItem GetBuddyData(int itemId)
    {
        return m_UserBuddyList.Find(item => item.ItemId == itemId);
    }

    public UserBuddyItem GetEquipBuddy(int characterId)
    {
        return m_UserBuddyList.Find(item => item.IsEquiped && item.CharacterId == characterId);
    }

    public UserBuddyItem GetEvolvingBuddy()
    {
        return m_UserBuddyList.Find(item => item.isEvolve);
    }

    /// <summary>
    /// A buddy that went through every evolution step is a master.
    /// </summary>
    public bool IsBuddyMaster(Int64 uid)
    {
        UserBuddyItem buddy = GetBuddyDataByUID(uid);
        return buddy != null && buddy.EvolveLevel >= (int)BuddyEvolveStep.Evolve01_Level3;
    }

    /// <summary>
    /// A buddy from a reply replaces the one with the same UID, or is added.
    /// </summary>
    public void AddBuddy(UserBuddyItem buddy)
    {
        int index = m_UserBuddyList.FindIndex(item => item.UID == buddy.UID);
        if (index >= 0)
            m_UserBuddyList[index] = buddy;
        else
            m_UserBuddyList.Add(buddy);
    }

    public void RemoveAllBuddy()
    {
        m_UserBuddyList.Clear();
    }

    public void SyncUserBuddy(Buddyinfo[] buddyList)
    {
        if (buddyList == null)
            return;
        foreach (Buddyinfo info in buddyList)
        {
            AddBuddy(new UserBuddyItem(info));
        }
    }

    public void SyncUserBuddy(Buddyinfo buddy)
    {
        AddBuddy(new UserBuddyItem(buddy));
    }
    #endregion
}
