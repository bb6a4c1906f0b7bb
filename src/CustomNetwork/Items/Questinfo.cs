namespace CustomNetwork
{
    /// <summary>
    /// Quest progress: quest id, value and whether the reward was taken (1).
    /// </summary>
    public class Questinfo
    {
        public int q;
        public int v;
        public int r;
    }
}
