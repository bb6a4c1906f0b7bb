namespace CustomNetwork
{
    /// <summary>
    /// Reply to EnhanceTreasure: the treasures.
    /// </summary>
    public class UpgradeTreasure : CommonPacket
    {
        public ServerItemInfo[] list;
    }
}
