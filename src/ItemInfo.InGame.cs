/// <summary>
/// What an item is in a run: the kind of in-game object it appears as.
/// </summary>
public partial class ItemInfo
{
    public TomInGameObject.TYPE InGameItemType;
    public TomInGameObject.ItemSubType InGameItemSubType;

    partial void SetInGameItemType(ItemCSV csvinfo)
    {
        InGameItemType = ItemTableMgr.ParseEnum(csvinfo.InGameItemType, TomInGameObject.TYPE.None);
        InGameItemSubType = ItemTableMgr.ParseEnum(csvinfo.InGameItemSubType, TomInGameObject.ItemSubType.None);
    }
}
