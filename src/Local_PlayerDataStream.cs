using System;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;
using CustomNetwork;

/// <summary>
/// The offline player data stream of trial mode, which PlayerDataMgr.CreatePlayerDataSteam(false)
/// makes. The player's record is kept on the device (PlayerPrefs, beside the stored choices that
/// the start screen reads), made new on the first login, and changed by the requests that offline
/// play makes: the login, buying the preset's characters, choosing the runners, starting a run
/// (which spends a trial heart), its result and the quests it moves on. Offline play makes no other
/// request, so the others fail.
/// </summary>
public class Local_PlayerDataStream : AbstractPlayerDataStream
{
    public enum LocalDataSteamType
    {
        OnOfflineModePopup,
        PlayerRecord
    }

    /// <summary>
    /// The player's record on the device, its items and quests in the server's forms.
    /// </summary>
    public class Record
    {
        public int TrialHeart;
        public int EpisodeId = 1;
        public int CharacterId;
        public string RelayCharacterIds = string.Empty;
        public List<ServerItemInfo> CharacterList = new List<ServerItemInfo>();
        public List<Questinfo> QuestList = new List<Questinfo>();
        public List<EpisodeBestScoreInfo> EpisodeBestScoreList = new List<EpisodeBestScoreInfo>();
    }

    /// <summary>
    /// A new record's trial hearts, as many as the trial map shows.
    /// </summary>
    const int NewTrialHeart = 5;

    static readonly string m_RecordKey = "LocalData_" + LocalDataSteamType.PlayerRecord;

    Record m_Record = new Record();

    /// <summary>
    /// The stored value of the given kind, or defaultValue when none was stored.
    /// </summary>
    public static object LoadLocalData(LocalDataSteamType type, int defaultValue)
    {
        return PlayerPrefs.GetInt("LocalData_" + type, defaultValue);
    }

    void SaveRecord()
    {
        TangentFramework.Utils.SaveWithEncrypt(m_Record, m_RecordKey);
    }

    static void Accept(OnResult resultFunc)
    {
        if (resultFunc != null)
            resultFunc(null, true);
    }

    /// <summary>
    /// Reads the device's record into PlayerData. The first login makes the record: the trial
    /// hearts, and each episode's open condition quest at 0, as the map and the run's result read
    /// them.
    /// </summary>
    public override void CheckLogin(string platformId, OnResult resultFunc)
    {
        m_Record = new Record();
        if (PlayerPrefs.HasKey(m_RecordKey))
        {
            TangentFramework.Utils.LoadWithDecrypt(m_RecordKey, m_Record);
        }
        else
        {
            m_Record.TrialHeart = NewTrialHeart;
            foreach (EpisodeInfo episode in MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeList().Values)
            {
                foreach (int questId in episode.OpenCondition)
                {
                    m_Record.QuestList.Add(new Questinfo { q = questId });
                }
            }
            SaveRecord();
        }

        PlayerData data = MonoSingleton<PlayerData>.instance;
        data.m_TrialHeart = m_Record.TrialHeart;
        data.CurEpisodeID = m_Record.EpisodeId;
        data.SyncUserItem(m_Record.CharacterList.ToArray(), ItemTableMgr.ItemInfo_ItemType.Character);
        data.m_CurCharacterUID = data.GetCharacterUID(m_Record.CharacterId);
        data.m_CurCharacterItemIDs = TangentFramework.Utils.ConvertToIntList(m_Record.RelayCharacterIds);
        data.SetRelayCharacterList();
        data.AddQuest(m_Record.QuestList.ToArray());
        data.SyncToEpisodeDistance(m_Record.EpisodeBestScoreList.ToArray());
        data.SyncToEpisodeBestScore(m_Record.EpisodeBestScoreList.ToArray());
        // The login's answer hides the server's loading layer, as the server stream's does.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
        Accept(resultFunc);
    }

    /// <summary>
    /// The trial's characters cost nothing; one the player has already stays as it is.
    /// </summary>
    public override void BuyCharacter(int characterID, int priceType, OnResult resultFunc)
    {
        if (!m_Record.CharacterList.Exists(item => item.i == characterID))
        {
            m_Record.CharacterList.Add(new ServerItemInfo { u = m_Record.CharacterList.Count + 1, i = characterID, n = 1, l = 1 });
            SaveRecord();
        }
        MonoSingleton<PlayerData>.instance.SyncUserItem(m_Record.CharacterList.ToArray(), ItemTableMgr.ItemInfo_ItemType.Character);
        Accept(resultFunc);
    }

    /// <summary>
    /// The main runner, and the relay runners unless the list is empty or "0", as the server
    /// stream keeps them.
    /// </summary>
    public override void ChoiceCharacter(Int64 characterUID, int characterID, string relayCharacterID, Boolean isBMOMap, OnResult resultFunc)
    {
        PlayerData data = MonoSingleton<PlayerData>.instance;
        data.m_CurCharacterUID = characterUID;
        m_Record.CharacterId = characterID;
        if (!string.IsNullOrEmpty(relayCharacterID) && relayCharacterID != "0")
        {
            m_Record.RelayCharacterIds = relayCharacterID;
            data.m_CurCharacterItemIDs = TangentFramework.Utils.ConvertToIntList(relayCharacterID);
            data.SetRelayCharacterList();
        }
        SaveRecord();
        Accept(resultFunc);
    }

    /// <summary>
    /// A run spends one trial heart; with none left it does not start.
    /// </summary>
    public override void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc)
    {
        PlayerData data = MonoSingleton<PlayerData>.instance;
        if (data.m_TrialHeart <= 0)
        {
            Refuse(resultFunc);
            return;
        }

        data.m_TrialHeart--;
        m_Record.TrialHeart = data.m_TrialHeart;
        m_Record.EpisodeId = episodeID;
        SaveRecord();
        Accept(resultFunc);
    }

    /// <summary>
    /// The trial keeps no reward of a run, only the episode's best score, the scores added up and
    /// the longest distance, by which the episode counts as cleared.
    /// </summary>
    public override void GameResult(long playerCode, string dbDateName, float playtime, Int64 score, Int64 coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems,
                        int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc)
    {
        EpisodeBestScoreInfo best = m_Record.EpisodeBestScoreList.Find(item => item.e == episodeId);
        if (best == null)
        {
            best = new EpisodeBestScoreInfo { e = episodeId };
            m_Record.EpisodeBestScoreList.Add(best);
        }
        best.s = Math.Max(best.s, score);
        best.d = Math.Max(best.d, distance);
        best.a += (int)score;
        SaveRecord();
        MonoSingleton<PlayerData>.instance.SyncToEpisodeBestScore(best);
        Accept(resultFunc);
    }

    /// <summary>
    /// Each quest takes the progress sent, which opens the next episode once its goal is reached.
    /// </summary>
    public override void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true)
    {
        foreach (UserBehavior behavior in updatequestList)
        {
            Questinfo quest = m_Record.QuestList.Find(item => item.q == behavior.m_QuestId);
            if (quest == null)
            {
                quest = new Questinfo { q = behavior.m_QuestId };
                m_Record.QuestList.Add(quest);
            }
            quest.v = (int)behavior.m_Number;
        }
        SaveRecord();
        MonoSingleton<PlayerData>.instance.AddQuest(m_Record.QuestList.ToArray());
        Accept(resultFunc);
    }
}
