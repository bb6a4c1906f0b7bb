using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// What a battle character or monster carries: its weapon and bullet items, how it moves and the
/// AI that drives it.
/// </summary>
public class CharacterEquipmentInfoTableMgr : MonoSingleton<CharacterEquipmentInfoTableMgr>, ILoadData
{
    private Dictionary<int, CharacterEquipmentInfo> m_CharacterEquipmentTable = new Dictionary<int, CharacterEquipmentInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.CharacterEquipment, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<CharacterEquipmentCSV>(DataGID.GameDataGID.CharacterEquipment, delegate (CharacterEquipmentCSV[] infos)
        {
            m_CharacterEquipmentTable = new Dictionary<int, CharacterEquipmentInfo>();
            foreach (CharacterEquipmentCSV kv in infos)
            {
                m_CharacterEquipmentTable[kv.ItemId] = new CharacterEquipmentInfo(kv);
            }
        });
    }

    public void BeforehandTranslate()
    { }

    /// <summary>
    /// Joins each row to the items of its weapon and bullet.
    /// </summary>
    public void SetInCludeData()
    {
        foreach (CharacterEquipmentInfo info in m_CharacterEquipmentTable.Values)
        {
            info.EquipmentItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.EquipmentItemId);
            info.BulletItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(info.BulletItemId);
        }
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// Null for an item that carries nothing.
    /// </summary>
    public CharacterEquipmentInfo GetCharacterEquipData(int itemId)
    {
        CharacterEquipmentInfo info = null;
        m_CharacterEquipmentTable.TryGetValue(itemId, out info);
        return info;
    }

    public enum MoveType
    {
        None = 0,
        close,
    }
}
