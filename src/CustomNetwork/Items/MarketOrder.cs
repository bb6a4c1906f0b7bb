namespace CustomNetwork
{
    /// <summary>
    /// First-purchase bonus flag of an in-app product.
    /// </summary>
    public class MarketOrder
    {
        public int i;
        public int f;
    }
}
