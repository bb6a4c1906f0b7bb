namespace CustomNetwork
{
    /// <summary>
    /// Quest progress sent to the server: quest type name, quest id and value.
    /// </summary>
    public class UpdateQuestinfo
    {
        public string t;
        public int q;
        public int v;
    }
}
