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
    GameServer m_Server;

    public PlayerDataTests()
    {
        EngineLoop.Reset();
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Server = GameServer.Start(port);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);
        NativeHelperContainer.Init();
        MonoSingleton<PlayerDataMgr>.instance.CreatePlayerDataSteam(true);
    }

    public void Dispose()
    {
        m_Server.Stop();
    }

    /// <summary>
    /// Sends one request and runs the frames until its answer came.
    /// </summary>
    static bool Send(Action<AbstractPlayerDataStream.OnResult> request)
    {
        bool? result = null;
        request((p, success) => result = success);
        Assert.True(EngineLoop.RunUntil(() => result.HasValue, 10f));
        return result.Value;
    }

    [Fact]
    public void LoginFillsPlayerData()
    {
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

        Assert.Equal("StageBasicPopup", MonoSingleton<StageMgr>.instance.CurPopupName);
        Assert.Equal(coin, MonoSingleton<PlayerData>.instance.Coin);
    }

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
        Assert.Equal(11L, data.Coin);

        // The coin field must be a long.
        Assert.Throws<InvalidCastException>(() => stream.CommonPacketHandler(new WrongTypedPacket(), null));
    }
}
