/*
 * Holds PlayerData's social state: friend lists, rankings, mails and notices, medal shop items,
 * free gacha times and the gacha box effect. Most setters build a new list from a server array and
 * turn a null array into an empty list, so the getters never return null. They hand out the stored
 * list itself, and a later setter swaps in a new one. Platform friends are the exception: they are
 * refilled in place, and UpdatePlatformFriendList reloads them from the server before calling
 * back. Only one gacha effect coroutine runs at a time, and a new start stops the one before it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElsarixFramework;
using CustomNetwork;

public partial class PlayerData
{
    #region Friends
    List<UserFriend> m_GameFriendList = new List<UserFriend>();
    List<UserFriend> m_PlatformFriendList = new List<UserFriend>();
    List<UserFriend> m_RecommendFriendList = new List<UserFriend>();
    List<UserFriend> m_WaitingFriendList = new List<UserFriend>();
    /// <summary>
    /// Platform ids; SyncToSendedInviteFriends saves them to PlayerPrefs.
    /// </summary>
    List<string> m_AllInviteFriendList = new List<string>();
    public bool IsWaitFriendCheck;
    public int totalFacebookGameFriendCount;

    static List<UserFriend> ToFriendList(FriendInfo[] friends)
    {
        // Shared by the friend and rank setters: null gives a new empty list, and otherwise each
        // FriendInfo becomes one UserFriend, in order.
        return friends == null ? new List<UserFriend>() : new List<FriendInfo>(friends).ConvertAll(item => new UserFriend(item));
    }

    public void AddGameFriends(FriendInfo[] friends)
    {
        // Swaps in a new list, so a list a caller got earlier keeps the old entries.
        m_GameFriendList = ToFriendList(friends);
    }

    /// <summary>
    /// Replaces the platform friends; null leaves the list empty.
    /// </summary>
    public void AddPlatformFriends(FriendInfo[] friends)
    {
        // Clear and AddRange keep the same list object, unlike the other setters, so a list
        // returned earlier by GetPlatformFriendList sees the new entries.
        m_PlatformFriendList.Clear();
        m_PlatformFriendList.AddRange(ToFriendList(friends));
    }

    public void AddRecommendFriendList(FriendInfo[] friends)
    {
        m_RecommendFriendList = ToFriendList(friends);
    }

    /// <summary>
    /// The requests waiting for an answer; while there are any, the lobby's friends mark is on.
    /// </summary>
    public void AddWaitingFriends(FriendInfo[] friends)
    {
        m_WaitingFriendList = ToFriendList(friends);
        // Recomputed on every call, so an empty or null array turns the mark off.
        IsWaitFriendCheck = m_WaitingFriendList.Count > 0;
    }

    public void AddAllInvitePlatformFriends(string[] platformIds)
    {
        m_AllInviteFriendList = platformIds == null ? new List<string>() : new List<string>(platformIds);
    }

    public List<UserFriend> GetRecommendFriendList()
    {
        return m_RecommendFriendList;
    }

    public List<UserFriend> GetWaitingFriendList()
    {
        return m_WaitingFriendList;
    }

    public List<UserFriend> GetPlatformFriendList()
    {
        return m_PlatformFriendList;
    }

    /// <summary>
    /// The game friends and the platform friends, each once.
    /// </summary>
    public List<UserFriend> GetAllFriendList()
    {
        // Game friends come first and win when a user id repeats. For example, game ids {1, 2} and
        // platform ids {2, 3} give 1, 2, 3. Platform entries whose UserId no game friend has are
        // all kept, unregistered ones included.
        List<UserFriend> all = new List<UserFriend>(m_GameFriendList);
        all.AddRange(m_PlatformFriendList.FindAll(platform => m_GameFriendList.Find(game => game.UserId == platform.UserId) == null));
        return all;
    }

    public void UpdateFaceBooKFriendList(FriendInfo[] friends)
    {
        // Has the same effect as AddPlatformFriends.
        AddPlatformFriends(friends);
    }

    /// <summary>
    /// The Facebook friends come with the server's friend list.
    /// </summary>
    public void UpdateFaceBooKFriendList(Action<bool> callback)
    {
        UpdatePlatformFriendList(callback, PlatformHelper.ObnenixFriendsType.Whole);
    }

    /// <summary>
    /// Reloads the platform friends from the server's friend list. Registered keeps only those
    /// who play the game.
    /// </summary>
    public void UpdatePlatformFriendList(Action<bool> callback, PlatformHelper.ObnenixFriendsType type)
    {
        ServerManager.Network.GetFriendList(1, (TangentFramework.HttpNetwork.Packet p) =>
        {
            FriendList friends = p as FriendList;
            // Needs both no error code and a FriendList reply. On failure the platform list is
            // left as it was, and the callback still runs with false.
            bool success = p.ERROR == GameErrorCode.ERROR_NONE && friends != null;
            if (success)
            {
                AddPlatformFriends(friends.platformfriendlist);
                if (type == PlatformHelper.ObnenixFriendsType.Registered)
                    m_PlatformFriendList.RemoveAll(item => item.UserId <= 0);
            }
            // Runs on success and failure alike, so callback must not be null.
            callback(success);
        });
    }

    public ObnenixFriendInfo GetPlatformFriendInfo(string platformId)
    {
        // The first entry with that platform id, matched exactly.
        UserFriend friend = m_PlatformFriendList.Find(item => item.PlatformId == platformId);
        if (friend == null)
            return null;
        ObnenixFriendInfo info = new ObnenixFriendInfo();
        // An id that is not a number leaves id at 0, as TryParse sets it on failure, while uuid
        // still gets the text.
        long.TryParse(friend.PlatformId, out info.id);
        info.uuid = friend.PlatformId;
        // Registered means the friend has a positive game user id.
        info.app_registered = friend.UserId > 0;
        info.profile_nickname = friend.NickName;
        return info;
    }

    /// <summary>
    /// The friends that were already invited are remembered, so the invite list can mark them.
    /// </summary>
    public void SyncToSendedInviteFriends()
    {
        // Overwrites the saved value each time. For example, ids "a" and "b" are stored as "a,b",
        // and an empty list stores an empty string.
        PlayerPrefs.SetString("SendedInviteFriends", string.Join(",", m_AllInviteFriendList.ToArray()));
    }

    /// <summary>
    /// The friends' user ids as one comma list, for example "12,40".
    /// </summary>
    public string ConvertFriendIdToString(List<UserFriend> friends)
    {
        if (friends == null)
            return string.Empty;
        // A null list gives an empty string, and an empty list gives an empty string too.
        return string.Join(",", friends.ConvertAll(item => item.UserId.ToString()).ToArray());
    }

    /// <summary>
    /// The friends' platform ids as one comma list.
    /// </summary>
    public string ConvertStringToPlatformId(List<UserFriend> friends)
    {
        // A null PlatformId joins as an empty piece, so ids "7", null and "9" give "7,,9".
        return string.Join(",", friends.ConvertAll(item => item.PlatformId).ToArray());
    }

    public bool IsMaxSocialPoint()
    {
        // Reaching the config value counts as the maximum, as does going above it.
        return m_SocialPoint >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxSocialPoint");
    }

    public bool IsClearFirstFaceBookLogin()
    {
        List<QuestInfo> quests = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.FaceBookLogin);
        // Only the first FaceBookLogin quest is checked, and with no such quest the answer is
        // false.
        return quests.Count > 0 && IsClearQuest(quests[0].Id);
    }
    #endregion

    #region Rankings
    List<UserFriend> m_TotalRankList = new List<UserFriend>();
    List<UserFriend> m_FriendRankList = new List<UserFriend>();
    List<UserFriend> m_PrevFriendRankList = new List<UserFriend>();
    List<PrevRankingReward> m_PrevRankingAllList = new List<PrevRankingReward>();
    public string m_MyTotalRank = string.Empty;
    public long m_MyTotalRankScore;
    public int m_MyRankPage;
    public int totalPageCount;
    public int m_PrevMyTotalRank;
    public RankingTableMgr.RankingRewardType m_CurRankingType;
    public string m_AbleWeeklyTotalRankReward = string.Empty;
    public string m_AbleWeeklyFriendRankReward = string.Empty;
    public string m_AbleDailyTotalRankReward = string.Empty;
    public string m_AbleDailyFriendRankReward = string.Empty;

    public void AddTotalRanks(FriendInfo[] ranks)
    {
        m_TotalRankList = ToFriendList(ranks);
    }

    public void AddFriendRanks(FriendInfo[] ranks)
    {
        m_FriendRankList = ToFriendList(ranks);
    }

    public void AddPrevFriendRanks(FriendInfo[] ranks)
    {
        m_PrevFriendRankList = ToFriendList(ranks);
    }

    public List<UserFriend> GetTotalRankList()
    {
        return m_TotalRankList;
    }

    public List<UserFriend> GetFriendRankList()
    {
        return m_FriendRankList;
    }

    /// <summary>
    /// The player's own entry in the friend ranking, or null.
    /// </summary>
    public UserFriend GetFriendMyRank()
    {
        // Matched against the player's own m_UserId.
        return m_FriendRankList.Find(item => item.UserId == m_UserId);
    }

    public void AddPrevAllRank(RankingRewardAllData rank)
    {
        // rank itself must not be null; only a null rewardlist is turned into an empty list.
        m_PrevRankingAllList = rank.rewardlist == null ? new List<PrevRankingReward>() : new List<PrevRankingReward>(rank.rewardlist);
    }

    public List<PrevRankingReward> GetPrevRankingAllList()
    {
        return m_PrevRankingAllList;
    }
    #endregion

    #region Mails and notices
    List<UserMail> m_MailList = new List<UserMail>();
    List<UserMail> m_GachaMailList = new List<UserMail>();
    List<UserImageNotice> m_ImageNoticeList = new List<UserImageNotice>();
    public bool IsMailRequest;

    public void AddMail(MailInfo[] mails)
    {
        // Same pattern as the friend setters: null gives an empty list, and otherwise there is one
        // UserMail per MailInfo.
        m_MailList = mails == null ? new List<UserMail>() : new List<MailInfo>(mails).ConvertAll(item => new UserMail(item));
    }

    public void AddGachaMail(MailInfo[] mails)
    {
        m_GachaMailList = mails == null ? new List<UserMail>() : new List<MailInfo>(mails).ConvertAll(item => new UserMail(item));
    }

    public void SyncToImageNotice(ImageNotice[] notices)
    {
        m_ImageNoticeList = notices == null ? new List<UserImageNotice>() : new List<ImageNotice>(notices).ConvertAll(item => new UserImageNotice(item));
    }

    public List<UserImageNotice> GetImageNoticeList()
    {
        return m_ImageNoticeList;
    }
    #endregion

    #region Shops
    List<UserMedalShop> m_MedalShopList = new List<UserMedalShop>();
    /// <summary>
    /// Gacha id to the time of its last free draw.
    /// </summary>
    Dictionary<int, DateTime> m_FreeGachaTimes = new Dictionary<int, DateTime>();

    public void AddMedalShops(MedalShopItemData medal)
    {
        m_MedalShopList = medal.medalshoplist == null ? new List<UserMedalShop>() : new List<MedalShopItem>(medal.medalshoplist).ConvertAll(item => new UserMedalShop(item));
    }

    public List<UserMedalShop> GetUserMedalShopList()
    {
        return m_MedalShopList;
    }

    /// <summary>
    /// Records when a gacha was last drawn free; its cooldown runs from then.
    /// </summary>
    public void SetFreeGacha(int gachaId, DateTime createTime)
    {
        // The indexer adds the id or overwrites its earlier time.
        m_FreeGachaTimes[gachaId] = createTime;
    }

    public void SyncToFreeGacha(GachaData[] gachas)
    {
        // A null array changes nothing. Ids missing from a non-null array also keep their old
        // times, since nothing is removed.
        if (gachas == null)
            return;
        foreach (GachaData gacha in gachas)
        {
            SetFreeGacha(gacha.i, gacha.t);
        }
    }

    /// <summary>
    /// When the gacha was last drawn free, or DateTime.MinValue when never.
    /// </summary>
    public DateTime GetFreeGachaCoolTime(int gachaId)
    {
        DateTime time;
        // An id never recorded gives DateTime.MinValue instead of throwing.
        return m_FreeGachaTimes.TryGetValue(gachaId, out time) ? time : DateTime.MinValue;
    }

    /// <summary>
    /// Marks each purchase the player made in the in-app purchase table, so first-purchase bonuses
    /// are not offered twice.
    /// </summary>
    public void SyncToFirstPurchase(MarketOrder[] orders)
    {
        if (orders == null)
            return;
        foreach (MarketOrder order in orders)
        {
            // Each order's i and f go to the in-app purchase table unchanged.
            MonoSingleton<InAppPurchaseTableMgr>.instance.UpdateInAppPurchaseListItem(order.i, order.f);
        }
    }
    #endregion

    #region Gacha effect
    public bool IsEndGachaEffect;
    /// <summary>
    /// The running effect coroutine, or null when none runs.
    /// </summary>
    Coroutine m_GachaEffect;

    /// <summary>
    /// Plays the box opening: the box and its parts show while the flash plays, then the drawn
    /// item's result popup opens when showResult is set. Screens wait on IsAnimationing.
    /// </summary>
    public void GachaEffectStart(GameObject boxEffect, GameObject whiteEffect, ItemInfo info, int count, GameObject background, List<GameObject> effectObjects, bool showResult = true)
    {
        // Stops any earlier effect first, so two timelines never show and hide the same objects at
        // once.
        StopGachaEffect();
        m_GachaEffect = StartCoroutine(GachaEffect(boxEffect, whiteEffect, info, count, background, effectObjects, showResult));
    }

    IEnumerator GachaEffect(GameObject boxEffect, GameObject whiteEffect, ItemInfo info, int count, GameObject background, List<GameObject> effectObjects, bool showResult)
    {
        ActiveAnimation(true);
        if (background != null) background.SetActive(true);
        boxEffect.SetActive(true);
        // The box shows alone for 2 seconds, then the flash plays for 0.5 seconds, so the result
        // comes 2.5 seconds after the start.
        yield return new WaitForSeconds(2.0f);
        whiteEffect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        boxEffect.SetActive(false);
        whiteEffect.SetActive(false);
        if (background != null) background.SetActive(false);
        // The extra objects are only hidden here, never shown, and the list must not be null.
        effectObjects.ForEach(item => item.SetActive(false));
        ActiveAnimation(false);
        // Cleared before the popup opens, so a StopGachaEffect called from there has nothing to
        // stop.
        m_GachaEffect = null;
        if (showResult && info != null)
        {
            // Passes no buy callback and ignores the popup's close string.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageGachaAndUnLockResult", UTIL.Hash("Type", info, "Count", count, "ResultType", "Gacha", "BuyCallback", null), (string str) => { }, false);
        }
    }

    public void StopGachaEffect()
    {
        if (m_GachaEffect != null)
        {
            StopCoroutine(m_GachaEffect);
            m_GachaEffect = null;
        }
        // Runs even when nothing was playing, so a stop always leaves the animation flag off.
        ActiveAnimation(false);
    }
    #endregion
}
