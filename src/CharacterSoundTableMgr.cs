/*
 * Registers with LoadDataMgr, loads the character sound sheet into a list in sheet order, and
 * answers GetSoundName by scanning that list. Before the load callback runs, the list is empty and
 * every lookup returns null.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The voice each character plays on an action.
/// </summary>
public class CharacterSoundTableMgr : MonoSingleton<CharacterSoundTableMgr>, ILoadData
{
    private List<CharacterSoundInfo> m_CharacterSoundList = new List<CharacterSoundInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.CharacterSound, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<CharacterSoundCSV>(DataGID.GameDataGID.CharacterSound, delegate (CharacterSoundCSV[] infos)
        {
            // Rebuilt from scratch on each load so rows dropped from the sheet do not linger.
            m_CharacterSoundList = new List<CharacterSoundInfo>();
            foreach (CharacterSoundCSV kv in infos)
            {
                m_CharacterSoundList.Add(new CharacterSoundInfo(kv));
            }
        });
    }

    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// The sound the character plays on the action; null when it has none.
    /// </summary>
    public string GetSoundName(int characterId, ActionType action)
    {
        // A linear scan that returns the first row matching both the character id and the action.
        // With duplicate rows, the earlier one in the sheet is used.
        CharacterSoundInfo info = m_CharacterSoundList.Find(item => item.ItemId == characterId && item.Action == action);
        return info == null ? null : info.SoundName;
    }

    public enum ActionType
    {
        None = 0,
        GainItem,
    }
}
