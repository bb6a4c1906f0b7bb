/// <summary>
/// Builds a CharacterEquipmentInfo from a serializable equipment data row. The ids, AI and
/// explosion prefab strings are copied as they are. The move type text is turned into the MoveType
/// enum by name. Any name that IsEnumParseName rejects falls back to MoveType.None.
/// </summary>
[System.Serializable]
public class CharacterEquipmentCSV
{
    public int                      ItemId;
    public int                      EquipmentItemId;
    public int                      BulletItemId;
    public string                   MoveType;
    public string                   AI;
    public string                   ExplosionPrefab;
}

public class CharacterEquipmentInfo
{
    public int                          ItemId;
    public int                          EquipmentItemId;
    public int                          BulletItemId;
    public ItemInfo                     EquipmentItemInfo;  //! 搭乗する武器IDに対するItemInfo
    public ItemInfo                     BulletItemInfo;     //! 弾のItemInfo
    public CharacterEquipmentInfoTableMgr.MoveType            MoveType;
    public string                       AI;
    public string                       ExplosionPrefab;

    public CharacterEquipmentInfo(CharacterEquipmentCSV csvinfo)
    {
        ItemId              = csvinfo.ItemId;
        EquipmentItemId     = csvinfo.EquipmentItemId;
        BulletItemId        = csvinfo.BulletItemId;
        // Enum.Parse throws on a name it cannot match, so the name is checked first. Without that
        // check, a blank or misspelled move type would fail the whole row.
        if (TangentFramework.Utils.IsEnumParseName(typeof(CharacterEquipmentInfoTableMgr.MoveType), csvinfo.MoveType))
        {
            MoveType = (CharacterEquipmentInfoTableMgr.MoveType)System.Enum.Parse(typeof(CharacterEquipmentInfoTableMgr.MoveType), csvinfo.MoveType);
        }else
        {
            MoveType = CharacterEquipmentInfoTableMgr.MoveType.None;
        }
        AI                  = csvinfo.AI;
        ExplosionPrefab     = csvinfo.ExplosionPrefab;
    }
}
