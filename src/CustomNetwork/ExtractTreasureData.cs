using System;

namespace CustomNetwork
{
    /// <summary>
    /// Reply to Extract and Gacha: treasures, materials and the draw time.
    /// </summary>
    public class ExtractTreasureData : CommonPacket
    {
        public ServerItemInfo[] treasurelist;
        public MaterialInfo[] materiallist;
        public DateTime GachaCreateTime;
    }
}
