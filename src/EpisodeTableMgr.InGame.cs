using System.Collections.Generic;

/// <summary>
/// Where the stages of an episode begin in a run.
/// </summary>
public partial class EpisodeTableMgr
{
    /// <summary>
    /// Where each stage's map begins in GetEpisodeMapNames(episodeId, withStageMarker): the index
    /// of its first platform, the stage's name and its arrow image.
    /// </summary>
    public List<PlatformBuilder.MapChangeInfo> GetChangeMapPoint(int episodeId, bool withStageMarker)
    {
        List<PlatformBuilder.MapChangeInfo> list = new List<PlatformBuilder.MapChangeInfo>();
        EpisodeInfo episode = GetEpisodeInfo(episodeId);
        if (episode == null)
        {
            return list;
        }

        int index = 0;
        foreach (int stageId in episode.StageIds)
        {
            EpisodeStageInfo stage = GetEpisodeStageInfo(stageId);
            index += withStageMarker ? 1 : 0;
            if (stage != null)
            {
                list.Add(new PlatformBuilder.MapChangeInfo { index = index, MapName = stage.Name, IconName = stage.ImageArrow });
                index += stage.MapList == null ? 0 : stage.MapList.Length;
            }
            index += withStageMarker ? 1 : 0;
        }
        return list;
    }
}
