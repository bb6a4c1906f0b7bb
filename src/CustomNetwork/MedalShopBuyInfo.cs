namespace CustomNetwork
{
    /// <summary>
    /// Reply to BuyMedalShop: the medals left and the materials.
    /// </summary>
    public class MedalShopBuyInfo : CommonPacket
    {
        public int rankingreward;
        public MaterialInfo[] materiallist;
    }
}
