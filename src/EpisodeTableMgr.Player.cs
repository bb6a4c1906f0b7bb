using ElsarixFramework;

/// <summary>
/// The episode the player is on.
/// </summary>
public partial class EpisodeTableMgr
{
    public EpisodeInfo GetCurEpisodeInfo()
    {
        return GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID);
    }

    public bool IsLastEpisode()
    {
        return MonoSingleton<PlayerData>.instance.CurEpisodeID == GetLastEpisodeID();
    }

    /// <summary>
    /// The last platform of the current episode, where the goal is.
    /// </summary>
    public string GetCurEpisodeLastMapName()
    {
        string[] names = GetEpisodeMapNames(MonoSingleton<PlayerData>.instance.CurEpisodeID, false);
        return names.Length == 0 ? string.Empty : names[names.Length - 1];
    }
}
