namespace CustomNetwork
{
    /// <summary>
    /// The owned consumables.
    /// </summary>
    public class ConsumableItemList : CommonPacket
    {
        public ConsumableItemInfo[] consumableItemList;
    }
}
