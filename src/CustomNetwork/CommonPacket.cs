using System;
using TangentFramework.HttpNetwork;

namespace CustomNetwork
{
    /// <summary>
    /// The player fields that every reply carries, under the short names that
    /// Server_PlayerDataStream.CommonPacketHandler looks up: coin, cash, social point, stamina and
    /// its recharge seconds, medal shop seconds, server time, free-stamina end, event coin and its
    /// shop window, and BMO coin.
    /// </summary>
    public class CommonPacket : Packet
    {
        public long ci;
        public long cs;
        public int sp;
        public int st;
        public int sts;
        public int mst;
        public DateTime sdt;
        public DateTime st2;
        public int evt_it;
        public DateTime evt_sd;
        public DateTime evt_ed;
        public long b_coin;
    }
}
