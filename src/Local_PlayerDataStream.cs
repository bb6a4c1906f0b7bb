using UnityEngine;

/// <summary>
/// The offline player data kept on the device. Only the stored choices that the start screen reads
/// are written here: offline play itself is not part of this client.
/// </summary>
public class Local_PlayerDataStream
{
    public enum LocalDataSteamType
    {
        OnOfflineModePopup
    }

    /// <summary>
    /// The stored value of the given kind, or defaultValue when none was stored.
    /// </summary>
    public static object LoadLocalData(LocalDataSteamType type, int defaultValue)
    {
        return PlayerPrefs.GetInt("LocalData_" + type, defaultValue);
    }
}
