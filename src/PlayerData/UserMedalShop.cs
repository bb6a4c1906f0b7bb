using CustomNetwork;

public partial class PlayerData
{
    /// <summary>
    /// One offer of the medal shop and whether it can still be bought.
    /// </summary>
    public class UserMedalShop
    {
        public int MedalshopId;
        public MedalShopTableMgr.SHOP_PURCHASE_AVAILABLE ItemAvailable;

        public UserMedalShop(MedalShopItem info)
        {
            MedalshopId = info.i;
            ItemAvailable = (MedalShopTableMgr.SHOP_PURCHASE_AVAILABLE)info.a;
        }
    }
}
