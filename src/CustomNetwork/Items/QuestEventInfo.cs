namespace CustomNetwork
{
    /// <summary>
    /// An event offer tied to a quest, with its image links.
    /// </summary>
    public class QuestEventInfo
    {
        public long UID;
        public int QuestId;
        public string LinkURL;
        public string LinkURL_JP;
    }
}
