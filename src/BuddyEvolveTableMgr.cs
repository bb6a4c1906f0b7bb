/*
 * Registers itself with LoadDataMgr and asks it for the evolve sheet. When the sheet arrives, its
 * callback rebuilds a table keyed by step, which GetEvolveInfobyEvolveStep reads. Until that
 * callback runs, every lookup returns null.
 */
using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// What a companion's evolution takes and gives, by evolve step.
/// </summary>
public class BuddyEvolveTableMgr : MonoSingleton<BuddyEvolveTableMgr>, ILoadData
{
    private Dictionary<int, BuddyEvolveInfo> m_BuddyEvolveTable = new Dictionary<int, BuddyEvolveInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.BuddyEvolve, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<BuddyEvolveCSV>(DataGID.GameDataGID.BuddyEvolve, delegate (BuddyEvolveCSV[] infos)
        {
            // A fresh dictionary replaces the old one, so reloading drops steps no longer in the
            // sheet.
            m_BuddyEvolveTable = new Dictionary<int, BuddyEvolveInfo>();
            foreach (BuddyEvolveCSV kv in infos)
            {
                // Indexer assignment, so a repeated step keeps the later row instead of throwing
                // as Add would.
                m_BuddyEvolveTable[kv.BuddyEvolveStep] = new BuddyEvolveInfo(kv);
            }
        });
    }

    /// <summary>
    /// The other load hooks have nothing to do for this table.
    /// </summary>
    public void BeforehandTranslate()
    { }

    public void SetInCludeData()
    { }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    { }
    #endregion

    /// <summary>
    /// Null for a step the sheet lacks.
    /// </summary>
    public BuddyEvolveInfo GetEvolveInfobyEvolveStep(int step)
    {
        BuddyEvolveInfo info = null;
        m_BuddyEvolveTable.TryGetValue(step, out info);
        return info;
    }
}
