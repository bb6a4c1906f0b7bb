using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;

/// <summary>
/// The player's state as the server last sent it: currencies, stamina and its clock, level, the
/// chosen episode and characters, the owned items, quests, mails, friends and rankings, and the
/// local options. Server_PlayerDataStream writes it; the stages read it.
/// </summary>
public partial class PlayerData : MonoSingleton<PlayerData>
{
    public enum Gamemode
    {
        Adventure = 0,
        AdventureRun,
        AdventureRunTutorial
    }

    /// <summary>
    /// The final episode, whose sky and platforms take Prismo's colors.
    /// </summary>
    const int PrismoEpisodeID = 10;

    #region Account
    public int m_UserId;
    public int UserCode;
    public bool DevUserViewState;
    public string m_NickName = string.Empty;
    public int m_NumChangeNickName;
    public string m_CountryCode = string.Empty;
    public string m_PushId = string.Empty;
    public string m_IAP_PayLoad = string.Empty;
    public int m_relaytype;
    public bool m_IsAllowtoreceivekakaomsg;
    public string AdUID = string.Empty;
    public int AdOpenPrevSec_1;
    public int AdOpenPrevSec_3;
    public int AdOpenPrevSec_4;
    public bool m_IsAdFree;
    public string m_WebViewURL = string.Empty;

    // ConnectInit
    public bool availableSendErrorLog;
    public GamePath.EnumServerType ServerType;
    public string passed_iOSVersion = string.Empty;
    public bool isEUcountry;
    #endregion

    #region Currencies and level
    private long m_Coin;
    private long m_Cash;

    /// <summary>
    /// A change of coin or cash is sent as the "changeStatus" event, which redraws the lobby's
    /// top bar.
    /// </summary>
    public long Coin
    {
        get { return m_Coin; }
        set
        {
            if (m_Coin == value)
                return;
            m_Coin = value;
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("changeStatus_Coin");
        }
    }

    public long Cash
    {
        get { return m_Cash; }
        set
        {
            if (m_Cash == value)
                return;
            m_Cash = value;
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("changeStatus_Cash");
        }
    }

    public int m_SocialPoint;
    public int m_TodayReceiveSocialPoint;
    public int rankingReward;
    public int m_evnetCoin;
    public long m_bmoCoin;
    public int m_RandomBooster;
    public int PlayerLevel = 1;
    public int PlayerExp;
    public int m_TrialHeart;
    #endregion

    #region Stamina
    public int Stamina;
    /// <summary>
    /// When the point now charging started; the next point comes StaminaChargingTime minutes
    /// later.
    /// </summary>
    public DateTime m_StaminaTime = DateTime.Now;
    public int m_StaminaTimeSeconds;
    /// <summary>
    /// Until this time (UTC) playing costs no stamina.
    /// </summary>
    public DateTime m_StaminaFreeEndTime = DateTime.MinValue;

    public bool UseFreeHeartCoupon
    {
        get { return m_StaminaFreeEndTime > DateTime.UtcNow; }
    }

    /// <summary>
    /// Adds the points that charged since m_StaminaTime, up to the rechargeable cap, and moves the
    /// clock on by the time they took.
    /// </summary>
    public void checkStaminaRefillTime()
    {
        int chargeSeconds = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("StaminaChargingTime") * 60;
        int maxStamina = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("RechargeableMaxStamina");
        if (chargeSeconds <= 0)
            return;

        while (Stamina < maxStamina && m_StaminaTime.AddSeconds(chargeSeconds) <= DateTime.Now)
        {
            m_StaminaTime = m_StaminaTime.AddSeconds(chargeSeconds);
            Stamina++;
        }
        if (Stamina >= maxStamina)
            m_StaminaTime = DateTime.Now;
    }
    #endregion

    #region Times
    public DateTime m_ServerDateTime = DateTime.Now;
    public int m_MedalShopTime;
    public DateTime m_SpecialShopEventStartTime;
    public DateTime m_SpecialShopEventEndTime;
    public bool m_IsSpecialShopEvent;
    public int m_QuestDailyRefreshTime;
    public int m_QuestWeeklyRefreshTime;
    public int m_RankingRefreshTime_d;
    public int m_RankingRefreshTime_w;
    public DateTime FriendGiftRefreshTime;
    #endregion

    #region Episode and game
    public int CurEpisodeID = 1;
    public Gamemode CurGamemode = Gamemode.AdventureRun;
    public int m_EpisodePlayCount;
    public int revivalCount;
    public bool usedRevival;

    public bool IsGoldEpisode
    {
        get { return MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(CurEpisodeID); }
    }

    public bool IsBMOEpisode
    {
        get { return MonoSingleton<EpisodeTableMgr>.instance.CheckBMOMap(CurEpisodeID); }
    }

    public bool IsPrismoEpisode
    {
        get { return CurEpisodeID == PrismoEpisodeID; }
    }

    /// <summary>
    /// An episode is cleared once the player's longest run passed all of its milestones. Nothing
    /// comes before the first episode.
    /// </summary>
    public bool IsClearMap(int episodeId)
    {
        if (episodeId <= 0)
            return true;
        EpisodeBestScore best = GetMyEpisodeDistance(episodeId);
        string[] mapNames = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeMapNames(episodeId, false);
        if (best == null || mapNames == null)
            return false;
        return best.LongestDistance >= Array.FindAll(mapNames, name => name.Contains("MileStone")).Length;
    }

    /// <summary>
    /// The revive offer waits until the episode of the config's EpisodeIdForRevival is cleared (the
    /// map tells of it as the next one opens); the interstitial ad until the first one is.
    /// </summary>
    public bool IsClearEpisodeForRevival()
    {
        return IsClearMap(MonoSingleton<ConfigTableMgr>.instance.GetConfigData("EpisodeIdForRevival"));
    }

    public bool IsClearEpisodeForInterstitialAdView()
    {
        return IsClearMap(1);
    }
    #endregion

    #region Options
    /// <summary>
    /// Options are kept in PlayerPrefs, so they outlive a logout.
    /// </summary>
    public bool LocalOptimization
    {
        get { return PlayerPrefs.GetInt("LocalOptimization", 0) == 1; }
        set { PlayerPrefs.SetInt("LocalOptimization", value ? 1 : 0); }
    }

    public bool LocalPushStamina
    {
        get { return PlayerPrefs.GetInt("LocalPushStamina", 1) == 1; }
        set { PlayerPrefs.SetInt("LocalPushStamina", value ? 1 : 0); }
    }

    public bool LocalPushFreeDraw
    {
        get { return PlayerPrefs.GetInt("LocalPushFreeDraw", 1) == 1; }
        set { PlayerPrefs.SetInt("LocalPushFreeDraw", value ? 1 : 0); }
    }

    public bool EventPush
    {
        get { return PlayerPrefs.GetInt("EventPush", 1) == 1; }
        set { PlayerPrefs.SetInt("EventPush", value ? 1 : 0); }
    }
    #endregion

    #region Animation lock
    bool m_IsAnimationing;
    public bool forcePreventSetOnCharacter;

    /// <summary>
    /// Set while a screen plays an effect; buttons and the back key wait for it.
    /// </summary>
    public void ActiveAnimation(bool active)
    {
        m_IsAnimationing = active;
    }

    public bool IsAnimationing()
    {
        return m_IsAnimationing;
    }
    #endregion

    /// <summary>
    /// The cross promotion runs for the countries that the string config table names with a
    /// "CrossPromotion_" key.
    /// </summary>
    public bool CheckCrossPromotionCountryCode()
    {
        return !string.IsNullOrEmpty(GetCrossPromotionUrl());
    }

    public string GetCrossPromotionUrl()
    {
        string url;
        if (MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData("CrossPromotion_" + m_CountryCode, out url))
            return url;
        return string.Empty;
    }

    /// <summary>
    /// Forgets the account's data when the player logs out; the options stay.
    /// </summary>
    public void LogOutClearPlayerData()
    {
        m_UserId = 0;
        UserCode = 0;
        m_NickName = string.Empty;
        Coin = 0;
        Cash = 0;
        Stamina = 0;
        m_SocialPoint = 0;
        PlayerLevel = 1;
        PlayerExp = 0;
        m_CurCharacterUID = 0;
        m_CurCharacterItemIDs = new int[0];
        m_RelayCharacterList.Clear();
        m_CharacterList.Clear();
        m_TreasureList.Clear();
        m_EquipTreasureList.Clear();
        m_MaterialList.Clear();
        m_ConsumableList.Clear();
        m_UserBuddyList.Clear();
        m_UserQuestList.Clear();
        m_EventQuestList.Clear();
        m_MailList.Clear();
        m_GachaMailList.Clear();
        m_GameFriendList.Clear();
        m_PlatformFriendList.Clear();
        m_TotalRankList.Clear();
        m_FriendRankList.Clear();
        m_EpisodeBestScores.Clear();
    }
}
