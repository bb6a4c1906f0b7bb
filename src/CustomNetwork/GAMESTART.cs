namespace CustomNetwork
{
    /// <summary>
    /// Reply to GameStart: the play code and the record name that GameResult sends back.
    /// </summary>
    public class GAMESTART : CommonPacket
    {
        public long PlayCode;
        public string DateNameOfDB;
    }
}
