namespace CustomNetwork
{
    /// <summary>
    /// Event quest progress sent to the server.
    /// </summary>
    public class UpdateQuestEventInfo
    {
        public long EventUID;
        public int Value;
    }
}
