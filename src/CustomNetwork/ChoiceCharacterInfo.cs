namespace CustomNetwork
{
    /// <summary>
    /// Reply to ChoiceCharacter: the main character uid, the relay line-up and the BMO map
    /// character.
    /// </summary>
    public class ChoiceCharacterInfo : CommonPacket
    {
        public long characteruid;
        public string relaycharacterids;
        public int bmo_characterid;
    }
}
