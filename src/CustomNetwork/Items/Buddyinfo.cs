using System;

namespace CustomNetwork
{
    /// <summary>
    /// An owned buddy: uid, item id, linked character uid and id, equipped and soul-mate flags,
    /// ability ids per level, evolve level, evolving flag and evolve end time.
    /// </summary>
    public class Buddyinfo
    {
        public long u;
        public int i;
        public long cu;
        public int ci;
        public int eq;
        public int sm;
        public int a0;
        public int a1;
        public int a2;
        public int a3;
        public int el;
        public int ev;
        public DateTime et;
    }
}
