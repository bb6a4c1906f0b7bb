namespace CustomNetwork
{
    /// <summary>
    /// Reply to GetCashCoin: coin and cash held, and how much of each was paid for.
    /// </summary>
    public class CashCoinInfo : CommonPacket
    {
        public long coin;
        public long cash;
        public long coin_pay;
        public long cash_pay;
    }
}
