namespace CustomNetwork
{
    /// <summary>
    /// An owned consumable: uid, item id and count.
    /// </summary>
    public class ConsumableItemInfo
    {
        public long u;
        public int i;
        public int n;
    }
}
