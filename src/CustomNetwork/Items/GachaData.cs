using System;

namespace CustomNetwork
{
    /// <summary>
    /// The time of the last free draw of a gacha.
    /// </summary>
    public class GachaData
    {
        public int i;
        public DateTime t;
    }
}
