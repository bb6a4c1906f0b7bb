namespace CustomNetwork
{
    /// <summary>
    /// An owned character or treasure: uid, item id, count, enhance level, evolved (1), equipped
    /// slot (0 for none), a character's class and limit breaks, and skill levels as
    /// "abilityId:level,...".
    /// </summary>
    public class ServerItemInfo
    {
        public long u;
        public int i;
        public int n;
        public int l;
        public int e;
        public int s;
        public int g;
        public int b;
        public string sk;
    }
}
