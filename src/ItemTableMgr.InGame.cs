using System.Collections.Generic;

/// <summary>
/// The items by the in-game object they appear as.
/// </summary>
public partial class ItemTableMgr
{
    public ItemInfo GetItemInfoByInGameItemType(TomInGameObject.TYPE type)
    {
        return new List<ItemInfo>(m_ItemTable.Values).Find(item => item.InGameItemType == type);
    }

    public List<ItemInfo> GetItemInfoListByInGameItemType(TomInGameObject.TYPE type)
    {
        return new List<ItemInfo>(m_ItemTable.Values).FindAll(item => item.InGameItemType == type);
    }
}
