namespace CustomNetwork
{
    /// <summary>
    /// An event that changes a design table, by its sheet id.
    /// </summary>
    public class GameEventInfo
    {
        public int DocsId;
    }
}
