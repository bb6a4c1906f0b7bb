using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// The player levels, by the total experience each takes.
/// </summary>
public class PlayerLevelUpInfoTableMgr : MonoSingleton<PlayerLevelUpInfoTableMgr>, ILoadData
{
    private List<PlayerLevelUpInfo> m_PlayerLevelUpList = new List<PlayerLevelUpInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.PlayerLevelUp, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<PlayerLevelUpInfo>(DataGID.GameDataGID.PlayerLevelUp, delegate (PlayerLevelUpInfo[] infos)
        {
            m_PlayerLevelUpList = new List<PlayerLevelUpInfo>(infos);
            m_PlayerLevelUpList.Sort((a, b) => a.Level.CompareTo(b.Level));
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
    /// The highest level that exp reaches; the first level when it reaches none.
    /// </summary>
    public PlayerLevelUpInfo GetPlayerLevelInfoFromExp(int exp)
    {
        PlayerLevelUpInfo reached = m_PlayerLevelUpList.Count > 0 ? m_PlayerLevelUpList[0] : null;
        foreach (PlayerLevelUpInfo info in m_PlayerLevelUpList)
        {
            if (info.Exp <= exp)
            {
                reached = info;
            }
        }
        return reached;
    }

    /// <summary>
    /// Null for a level the sheet lacks.
    /// </summary>
    public PlayerLevelUpInfo GetPlayerLevelInfoFromLevel(int level)
    {
        return m_PlayerLevelUpList.Find(info => info.Level == level);
    }
}
