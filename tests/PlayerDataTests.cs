/*
 * Runs PlayerDataMgr end to end against a local GameServer. The constructor starts that server on
 * a free loopback port, points GAME_SERVER_URL at it and creates the player data stream, so each
 * test sees a fresh server record. Tests make manager calls through Send, which pumps EngineLoop
 * frames until the callback fires. They then read the outcome from the PlayerData singleton.
 * Several tests edit m_Server.Record first to seed lists, flags and day markers the server
 * consults, and one test drives Server_PlayerDataStream.CommonPacketHandler directly with
 * hand-built packets.
 */
using System;
using System.Net;
using System.Net.Sockets;
using ElsarixFramework;
using CustomNetwork;
using TangentFramework.HttpNetwork;
using UnityEngine;
using Xunit;

/// <summary>
/// PlayerDataMgr and the real Server_PlayerDataStream against the game server's stand-in, started
/// here on a free port: the replies land in PlayerData.
/// </summary>
public class PlayerDataTests : IDisposable
{
    /// <summary>
    /// Owned by this test instance; its Record is the server-side state that tests seed and inspect
    /// directly.
    /// </summary>
    GameServer m_Server;

    /// <summary>
    /// xUnit builds a new instance for every test, so this setup runs before each test and Dispose
    /// after it.
    /// </summary>
    public PlayerDataTests()
    {
        // Reset first, so the loop that Send pumps starts from a clean state for this test.
        EngineLoop.Reset();
        // Port 0 makes the OS choose a free port; the listener is stopped at once so GameServer
        // can bind that same port.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Server = GameServer.Start(port);
        // Set before the stream is created below, so the manager's requests reach this test's
        // server.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        NativeHelperContainer.Init();
        // Creates the stream that every PlayerDataMgr call in these tests goes through.
        MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(true);
    }

    public void Dispose()
    {
        // Stopping the server frees its port once the test is done.
        m_Server.Stop();
    }

    /// <summary>
    /// Sends one request and runs the frames until its answer came.
    /// </summary>
    static bool Send(Action<AbstractPlayerDataStream.OnResult> request)
    {
        // Stays null until the callback runs; only the success flag is kept and the packet
        // argument p is ignored.
        bool? result = null;
        request((p, success) => result = success);
        // RunUntil gives up after the 10f limit, and the assert then fails the test instead of
        // letting it hang.
        Assert.True(EngineLoop.RunUntil(() => result.HasValue, 10f));
        return result.Value;
    }

    [Fact]
    public void LoginFillsPlayerData()
    {
        // An empty login string yields the server's guest account, whose starting values are
        // checked below.
        Assert.True(Send(cb => MonoSingleton<PlayerDataMgr>.instance.CheckLogin(string.Empty, cb)));

        PlayerData data = MonoSingleton<PlayerData>.instance;
        Assert.Equal(1, data.m_UserId);
        Assert.Equal("Guest", data.m_NickName);
        Assert.Equal(5000L, data.Coin);
        Assert.Equal(100L, data.Cash);
        Assert.Equal(101, data.GetCurCharacterID());
        Assert.Single(data.GetUserCharacterList());
        Assert.Equal(30, data.m_TreasureInvenNumber);
    }

    [Fact]
    public void PurchaseChangesCurrencyAndOwnership()
    {
        Assert.True(Send(cb => MonoSingleton<PlayerDataMgr>.instance.CheckLogin(string.Empty, cb)));
        PlayerData data = MonoSingleton<PlayerData>.instance;
        // Captured before the purchase so the coin drop can be compared.
        long coin = data.Coin;

        Assert.True(Send(cb => MonoSingleton<PlayerDataMgr>.instance.BuyCharacter(104, 0, cb)));

        Assert.NotNull(data.GetUserCharacterInfo(104));
        Assert.True(data.Coin < coin);
    }

    [Fact]
    public void ServerErrorReachesNetworkErrorMsg()
    {
        Assert.True(Send(cb => MonoSingleton<PlayerDataMgr>.instance.CheckLogin(string.Empty, cb)));
        long coin = MonoSingleton<PlayerData>.instance.Coin;

        // The player owns character 101 already, so the server refuses the purchase.
        Assert.False(Send(cb => MonoSingleton<PlayerDataMgr>.instance.BuyCharacter(101, 0, cb)));

        // A refused request surfaces as the StageBasicPopup, and the player's coin is left as it
        // was.
        Assert.Equal("StageBasicPopup", MonoSingleton<StageMgr>.instance.CurPopupName);
        Assert.Equal(coin, MonoSingleton<PlayerData>.instance.Coin);
    }

    /// <summary>
    /// Declares the coin field ci as an int, while CommonPacketHandler expects a long, so handling
    /// it throws InvalidCastException.
    /// </summary>
    class WrongTypedPacket : Packet
    {
        public int ci = 7;
    }

    [Fact]
    public void CommonPacketHandlerCopiesFieldsOfTheirExactTypes()
    {
        Server_PlayerDataStream stream = new Server_PlayerDataStream();
        PlayerData data = MonoSingleton<PlayerData>.instance;
        DateTime serverTime = new DateTime(2030, 1, 2, 3, 4, 5);
        bool? success = null;

        // Each packet field lands in its own PlayerData member: ci to Coin, cs to Cash, sp to
        // m_SocialPoint, st to Stamina, sdt to m_ServerDateTime and b_coin to m_bmoCoin.
        stream.CommonPacketHandler(new CommonPacket { ci = 11, cs = 22, sp = 3, st = 4, sdt = serverTime, b_coin = 9 }, (p, s) => success = s);
        Assert.True(success);
        Assert.Equal(11L, data.Coin);
        Assert.Equal(22L, data.Cash);
        Assert.Equal(3, data.m_SocialPoint);
        Assert.Equal(4, data.Stamina);
        Assert.Equal(serverTime, data.m_ServerDateTime);
        Assert.Equal(9L, data.m_bmoCoin);

        // A failed reply copies nothing, and still reports the failure.
        stream.CommonPacketHandler(new CommonPacket { ERROR = GameErrorCode.ERROR_NETWORK, ci = 99 }, (p, s) => success = s);
        Assert.False(success);
        // Coin still holds 11 from the first packet, not the 99 of the failed one.
        Assert.Equal(11L, data.Coin);

        // The coin field must be a long.
        Assert.Throws<InvalidCastException>(() => stream.CommonPacketHandler(new WrongTypedPacket(), null));
    }

    #region Quests, friends and rankings
    static PlayerDataMgr Mgr
    {
        get { return MonoSingleton<PlayerDataMgr>.instance; }
    }

    /// <summary>
    /// Projects friends onto their UserIds so list order can be compared with a plain array.
    /// </summary>
    static int[] Ids(System.Collections.Generic.List<PlayerData.UserFriend> friends)
    {
        return friends.ConvertAll(item => item.UserId).ToArray();
    }

    [Fact]
    public void HeartsGoOnceADayToEachFriendAndTheirPointsStopAtTheDaysMaximum()
    {
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        PlayerData data = MonoSingleton<PlayerData>.instance;
        Assert.True(Send(cb => Mgr.GetFriendList(cb, 1)));
        // Sends a heart to every friend on the list just fetched; each send earns social points
        // for the day.
        Assert.True(Send(cb => Mgr.SendSocialPoint(1, data.GetAllFriendList(), cb)));
        Assert.Equal(20, data.m_SocialPoint);
        Assert.Equal(20, data.m_TodayReceiveSocialPoint);
        Assert.True(data.GetAllFriendList().TrueForAll(item => item.IsSendSocialPoint));
        // Every friend is already flagged as sent, so this second round earns nothing and the
        // total stays 20.
        Assert.True(Send(cb => Mgr.SendSocialPoint(1, data.GetAllFriendList(), cb)));
        Assert.Equal(20, data.m_SocialPoint);

        // A new day: hearts go again, the day's points up to MaxSocialpointDaily (100).
        m_Server.Record["socialday"] = "2000-01-01T00:00:00";
        // With socialday set to a past day, this fetch starts a new day and clears every friend's
        // IsSendSocialPoint.
        Assert.True(Send(cb => Mgr.GetFriendList(cb, 1)));
        Assert.True(data.GetAllFriendList().TrueForAll(item => !item.IsSendSocialPoint));
        m_Server.Record["socialofday"] = 95;
        // With 95 already counted today, only 5 more fit under the daily 100, so the total goes 20
        // → 25 and today's count reaches 100.
        Assert.True(Send(cb => Mgr.SendSocialPoint(1, data.GetAllFriendList(), cb)));
        Assert.Equal(25, data.m_SocialPoint);
        Assert.Equal(100, data.m_TodayReceiveSocialPoint);
    }

    [Fact]
    public void ANewSetOfRecommendedPlayersPutsThoseNotRecommendedYetFirst()
    {
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        PlayerData data = MonoSingleton<PlayerData>.instance;
        Assert.True(Send(cb => Mgr.GetRecommendFriend(cb)));
        // The first set is 14, 15 and 16.
        Assert.Equal(new[] { 14, 15, 16 }, Ids(data.GetRecommendFriendList()));
        Assert.True(Send(cb => Mgr.GetRecommendFriendListRefresh(cb)));
        // 17 has not been recommended yet, so it leads, and the slots left are filled from the
        // earlier set.
        Assert.Equal(new[] { 17, 14, 15 }, Ids(data.GetRecommendFriendList()));

        // A friend removed can be recommended again.
        Assert.True(Send(cb => Mgr.DeleteGameFriend(12, cb)));
        Assert.True(Send(cb => Mgr.GetRecommendFriendListRefresh(cb)));
        // Deleting 12 makes it a not-yet-recommended player, so it leads. 16 follows because it
        // was left out of the previous set, then 14.
        Assert.Equal(new[] { 12, 16, 14 }, Ids(data.GetRecommendFriendList()));
    }

    [Fact]
    public void ABoardsRankingRewardIsGivenOnceWhileItsFlagAllowsIt()
    {
        // Seeds a rank-2 reward of 5 of item 11 on board "fd" and sets that board's claim flag to
        // "N".
        m_Server.Record["rewardlist"].Add(LitJson.JsonMapper.ToObject("{\"t\":\"fd\",\"r\":2,\"reward\":[{\"ItemId\":11,\"Value\":5}]}"));
        m_Server.Record["rankreward"]["fd"] = "N";
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        // The "Total" board has no reward entry, so the claim is refused.
        Assert.False(Send(cb => Mgr.RankingReward("2", 1, "Total", RankingTableMgr.RankingRewardType.Daily, cb)));
        Assert.True(Send(cb => Mgr.RankingReward("2", 1, "Friend", RankingTableMgr.RankingRewardType.Daily, cb)));
        Assert.Equal(5, MonoSingleton<PlayerData>.instance.rankingReward);
        // The successful claim on the "Friend" board flips board "fd"'s flag to "Y", which is why
        // the repeat below is refused and rankingReward stays 5.
        Assert.Equal("Y", (string)m_Server.Record["rankreward"]["fd"]);
        Assert.False(Send(cb => Mgr.RankingReward("2", 1, "Friend", RankingTableMgr.RankingRewardType.Daily, cb)));
        Assert.Equal(5, MonoSingleton<PlayerData>.instance.rankingReward);
    }

    [Fact]
    public void DailyQuestsStartAgainOnANewDayAndWeeklyOnesOnANewWeek()
    {
        // Seeds daily quest 4001 with progress 1 and its reward already taken, and weekly quest
        // 4101 with progress 3.
        m_Server.Record["dailyllist"].Add(LitJson.JsonMapper.ToObject("{\"q\":4001,\"v\":1,\"r\":1}"));
        m_Server.Record["weeklyllist"].Add(LitJson.JsonMapper.ToObject("{\"q\":4101,\"v\":3,\"r\":0}"));
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        PlayerData data = MonoSingleton<PlayerData>.instance;
        // The first time asked, the day and week are only noted.
        Assert.True(Send(cb => Mgr.GetQuestList(cb)));
        // Still 1, since the first request only noted the day and week and reset nothing.
        Assert.Equal(1, data.GetQuestData(4001).IsTakeReward);

        m_Server.Record["questday"] = "2000-01-01T00:00:00";
        // With questday moved to a past day, the daily quest restarts at progress 0 with its
        // reward untaken, while the weekly quest keeps its 3.
        Assert.True(Send(cb => Mgr.GetQuestList(cb)));
        Assert.Equal(new[] { 0, 0, 3 }, new[] { data.GetQuestData(4001).Value, data.GetQuestData(4001).IsTakeReward, data.GetQuestData(4101).Value });
        m_Server.Record["questweek"] = "2000-01-03T00:00:00";
        // With questweek moved back as well, the weekly quest restarts at 0.
        Assert.True(Send(cb => Mgr.GetQuestList(cb)));
        Assert.Equal(0, data.GetQuestData(4101).Value);
    }

    [Fact]
    public void QuestsRewardIsTakenOnceAndOnlyWhenItsGoalIsReached()
    {
        // Quest 4101 at progress 9 has not reached its goal, while 4102 at progress 1 has.
        m_Server.Record["weeklyllist"].Add(LitJson.JsonMapper.ToObject("{\"q\":4101,\"v\":9,\"r\":0}"));
        m_Server.Record["weeklyllist"].Add(LitJson.JsonMapper.ToObject("{\"q\":4102,\"v\":1,\"r\":0}"));
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        Assert.False(Send(cb => Mgr.CompleteQuest("Weekly", 4101, cb)));
        Assert.True(Send(cb => Mgr.CompleteQuest("Weekly", 4102, cb)));
        // The completed quest pays 1000 coin on top of the guest's 5000.
        Assert.Equal(6000L, MonoSingleton<PlayerData>.instance.Coin);
        Assert.False(Send(cb => Mgr.CompleteQuest("Weekly", 4102, cb)));
        Assert.Equal(6000L, MonoSingleton<PlayerData>.instance.Coin);
    }

    [Fact]
    public void EventQuestIsDoneByTheProgressSentAndRewardedOnce()
    {
        // Links event UID 7 to quest 6001.
        m_Server.Record["questEventInfo"].Add(LitJson.JsonMapper.ToObject("{\"UID\":7,\"QuestId\":6001,\"LinkURL\":\"\",\"LinkURL_JP\":\"\"}"));
        Assert.True(Send(cb => Mgr.CheckLogin(string.Empty, cb)));
        // Refused because no progress has been sent for the event yet.
        Assert.False(Send(cb => Mgr.CompleteEventQuest("7", cb)));
        UserBehavior review = new UserBehavior(QuestTableMgr.PostconditionType.None, 6001, 0, 1);
        // Ties this progress to event UID 7, the key that CompleteEventQuest uses.
        review.m_eventUID = 7;
        Assert.True(Send(cb => Mgr.UpdateEventQuest(new System.Collections.Generic.List<UserBehavior> { review }, cb)));
        Assert.True(Send(cb => Mgr.CompleteEventQuest("7", cb)));
        // The reward raises the guest's 100 cash to 120.
        Assert.Equal(120L, MonoSingleton<PlayerData>.instance.Cash);
        Assert.False(Send(cb => Mgr.CompleteEventQuest("7", cb)));
    }
    #endregion
}
