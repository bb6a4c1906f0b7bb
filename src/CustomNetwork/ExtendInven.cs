namespace CustomNetwork
{
    /// <summary>
    /// Treasure inventory size, slots, extensions bought and the runner treasure slot.
    /// </summary>
    public class ExtendInven : CommonPacket
    {
        public int InvenNumber;
        public int TreasureSlotNumber;
        public int ExtendInvenNumber;
        public int TreasureExclusiveSlot;
    }
}
