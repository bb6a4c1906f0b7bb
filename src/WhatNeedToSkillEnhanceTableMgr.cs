using System.Collections.Generic;
using ElsarixFramework;

/// <summary>
/// What each level of each skill takes.
/// </summary>
public class WhatNeedToSkillEnhanceTableMgr : MonoSingleton<WhatNeedToSkillEnhanceTableMgr>, ILoadData
{
    private List<WhatNeedToSkillEnhanceInfo> m_SkillEnhanceList = new List<WhatNeedToSkillEnhanceInfo>();

    #region ILoadData_Function
    public void LoadData()
    {
        MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(DataGID.GameDataGID.WhatNeedToSkillEnhance, this);
        MonoSingleton<LoadDataMgr>.instance.LoadSheet<WhatNeedToSkillEnhanceInfo>(DataGID.GameDataGID.WhatNeedToSkillEnhance, delegate (WhatNeedToSkillEnhanceInfo[] infos)
        {
            m_SkillEnhanceList = new List<WhatNeedToSkillEnhanceInfo>(infos);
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
    /// Null for a level the sheet lacks, the one past the skill's last.
    /// </summary>
    public WhatNeedToSkillEnhanceInfo GetSkillLevelUpInfo(int itemAbilityId, int level)
    {
        return m_SkillEnhanceList.Find(info => info.ItemAbilityId == itemAbilityId && info.Level == level);
    }

    /// <summary>
    /// The number of the resource the level asks; with no event running, the sheet's number.
    /// </summary>
    public int GetResourceItemNumber_EventFactor(WhatNeedToSkillEnhanceInfo info)
    {
        return info.ResourceItemNumber;
    }
}
