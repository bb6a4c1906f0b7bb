namespace CustomNetwork
{
    /// <summary>
    /// A country's Olympic rank and medals.
    /// </summary>
    public class OlympicRank
    {
        public int r;
        public string c;
        public int g;
        public int s;
        public int b;
    }
}
