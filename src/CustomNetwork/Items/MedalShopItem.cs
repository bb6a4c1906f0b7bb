namespace CustomNetwork
{
    /// <summary>
    /// A medal shop offer and whether it can still be bought (1).
    /// </summary>
    public class MedalShopItem
    {
        public int i;
        public int a;
    }
}
