/// <summary>
/// Converts a serializable sound data row into a CharacterSoundInfo, turning the action text into
/// the ActionType enum.
/// </summary>
[System.Serializable]
public class CharacterSoundCSV
{
    public int                  ItemId;
    public string               Action;
    public string               SoundName;

}

public class CharacterSoundInfo
{
    public int                  ItemId;
    public CharacterSoundTableMgr.ActionType            Action;
    public string			    SoundName;

    public CharacterSoundInfo(CharacterSoundCSV csvinfo)
    {
        ItemId = csvinfo.ItemId;
        // Enum.Parse throws on an unmatched name, so the name is checked first. Unknown or empty
        // action text becomes ActionType.None.
        if (TangentFramework.Utils.IsEnumParseName(typeof(CharacterSoundTableMgr.ActionType), csvinfo.Action))
        {
            Action = (CharacterSoundTableMgr.ActionType)System.Enum.Parse(typeof(CharacterSoundTableMgr.ActionType), csvinfo.Action);
        }
        else
        {
            Action = CharacterSoundTableMgr.ActionType.None;
        }
        SoundName = csvinfo.SoundName;
    }
}
