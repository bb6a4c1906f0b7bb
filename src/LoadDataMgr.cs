using System.Collections.Generic;
using ElsarixFramework;
using UnityEngine;

/// <summary>
/// Runs the start-up loading steps. A caller sets a step to LoadData_Start and adds to notifyLoaded;
/// the next Update starts the step, and when all of it is in, the step becomes LoadData_Complete and
/// notifyLoaded is called once and cleared, so each step's caller hears only its own step. The docs
/// step starts every table manager's LoadData and completes when every sheet in m_DocsLoadComplete
/// is in; the asset steps have nothing to fetch ahead, since assets load on demand.
/// </summary>
public class LoadDataMgr : MonoSingleton<LoadDataMgr>
{
    public enum enumLoadData
    {
        None,
        LoadData_Start,
        LoadData_Loading,
        LoadData_Complete,
    }

    public enumLoadData Load_GoogleDocs = enumLoadData.None;
    public enumLoadData Load_Sound = enumLoadData.None;
    public enumLoadData Load_Object = enumLoadData.None;
    public enumLoadData Load_Sprite = enumLoadData.None;
    public enumLoadData Load_ResourceScene = enumLoadData.None;
    public enumLoadData Load_UI = enumLoadData.None;

    public System.Action notifyLoaded;

    /// <summary>
    /// Sheet name to whether it is in; each manager sets its sheets false when it requests them
    /// and true when they arrive.
    /// </summary>
    public Dictionary<string, bool> m_DocsLoadComplete = new Dictionary<string, bool>();
    public Dictionary<DataGID.GameDataGID, ILoadData> ILoadDataList = new Dictionary<DataGID.GameDataGID, ILoadData>();

    float m_DocsStartTime;
    List<string> m_LoadTimeLog = new List<string>();

    public override void Init()
    {
    }

    public override void Quit()
    {
    }

    public void AddToILoadDataList(DataGID.GameDataGID gid, ILoadData data)
    {
        ILoadDataList[gid] = data;
    }

    /// <summary>
    /// Requests one sheet for a table manager: the sheet id is the gid's value. The sheet is marked
    /// not in, and once read its rows go to onLoaded and it is marked in.
    /// </summary>
    public void LoadSheet<T>(DataGID.GameDataGID gid, System.Action<T[]> onLoaded)
    {
        m_DocsLoadComplete[gid.ToString()] = false;
        WWWData.RequestReadFromGoogleDrive((int)gid, delegate (WWWData docs)
        {
            onLoaded(docs.GetInstance<T[]>());
            m_DocsLoadComplete[gid.ToString()] = true;
        });
    }

    public void ShowLoadTimeLog()
    {
        foreach (string log in m_LoadTimeLog)
        {
            CLog.Log(log);
        }
    }

    void Update()
    {
        if (Load_GoogleDocs == enumLoadData.LoadData_Start)
        {
            Load_GoogleDocs = enumLoadData.LoadData_Loading;
            m_DocsStartTime = Time.time;
            foreach (ILoadData table in GetTables())
            {
                table.LoadData();
            }
        }
        else if (Load_GoogleDocs == enumLoadData.LoadData_Loading && !m_DocsLoadComplete.ContainsValue(false))
        {
            foreach (ILoadData table in ILoadDataList.Values)
            {
                table.SetInCludeData();
            }
            foreach (ILoadData table in ILoadDataList.Values)
            {
                table.BeforehandTranslate();
            }
            m_LoadTimeLog.Add(string.Format("GoogleDocs loaded {0} sheets in {1:0.00}s", m_DocsLoadComplete.Count, Time.time - m_DocsStartTime));
            Complete(ref Load_GoogleDocs);
        }

        Complete(ref Load_Sound);
        Complete(ref Load_Object);
        Complete(ref Load_Sprite);
        if (Load_ResourceScene == enumLoadData.LoadData_Start && GameDefine.WhetherUseResourceScene)
        {
            // The resource scene's objects: the in-game root, which the lobby hides until a run
            // shows it, and the platform pool that the run's lobby measures the maps with.
            Instantiate(ObjectMgr.instance.GetObject("InGameRoot"));
            Instantiate(ObjectMgr.instance.GetObject("PlatformPoolManager"));
        }
        Complete(ref Load_ResourceScene);
        Complete(ref Load_UI);
    }

    void Complete(ref enumLoadData step)
    {
        if (step == enumLoadData.LoadData_Start || step == enumLoadData.LoadData_Loading)
        {
            step = enumLoadData.LoadData_Complete;
            System.Action notify = notifyLoaded;
            notifyLoaded = null;
            if (notify != null)
            {
                notify();
            }
        }
    }

    ILoadData[] GetTables()
    {
        return new ILoadData[]
        {
            MonoSingleton<ConfigTableMgr>.instance,
            MonoSingleton<LocalizationMgr>.instance,
            MonoSingleton<StringConfigTableMgr>.instance,
            MonoSingleton<ItemLocalizationTableMgr>.instance,
            MonoSingleton<ItemTableMgr>.instance,
            MonoSingleton<EpisodeTableMgr>.instance,
            MonoSingleton<QuestTableMgr>.instance,
            MonoSingleton<InGameScoreQuestTableMgr>.instance,
            MonoSingleton<ShopTableMgr>.instance,
            MonoSingleton<GachaTableMgr>.instance,
            MonoSingleton<MedalShopTableMgr>.instance,
            MonoSingleton<AttendanceRewardTableMgr>.instance,
            MonoSingleton<AchievementTableMgr>.instance,
            MonoSingleton<BuddyEvolveTableMgr>.instance,
            MonoSingleton<CharacterEquipmentInfoTableMgr>.instance,
            MonoSingleton<CharacterSoundTableMgr>.instance,
            MonoSingleton<PlayerLevelUpInfoTableMgr>.instance,
            MonoSingleton<ExtendInvenTableMgr>.instance,
            MonoSingleton<RankingTableMgr>.instance,
            MonoSingleton<TutorialTableMgr>.instance,
            MonoSingleton<WhatNeedToSkillEnhanceTableMgr>.instance,
            MonoSingleton<PatternsTableMgr>.instance,
            MonoSingleton<InGameDropItemTableMgr>.instance,
            MonoSingleton<InGameRandomItemTableMgr>.instance,
            MonoSingleton<TrialModeInGameSettingTableMgr>.instance,
            MonoSingleton<InAppPurchaseTableMgr>.instance,
            MonoSingleton<SpecialShopTableMgr>.instance,
            MonoSingleton<ExtractTableMgr>.instance,
        };
    }
}
