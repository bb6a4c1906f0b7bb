namespace CustomNetwork
{
    /// <summary>
    /// A friend or ranking row: user id, platform id, nickname, country, character, rank, best
    /// score, and comma lists of the relay characters and buddies and the equipped treasures' ids,
    /// slots, levels and evolve flags; gs is 1 once the player sent the friend a heart today.
    /// </summary>
    public class FriendInfo
    {
        public int u;
        public string p;
        public string n;
        public string cc;
        public int i;
        public int r;
        public long bs;
        public string rc;
        public string rb;
        public string ei;
        public string es;
        public string el;
        public string ee;
        public int gs;
    }
}
