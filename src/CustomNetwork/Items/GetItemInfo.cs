namespace CustomNetwork
{
    /// <summary>
    /// Things given: comma lists of item ids (i), counts (c) and source ids (g), and the item an
    /// exchanged draw became (n).
    /// </summary>
    public class GetItemInfo
    {
        public string i;
        public string c;
        public string g;
        public int n;
    }
}
