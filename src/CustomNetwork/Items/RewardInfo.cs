namespace CustomNetwork
{
    /// <summary>
    /// Value of item ItemId, given as a reward.
    /// </summary>
    public class RewardInfo
    {
        public int ItemId;
        public int Value;
    }
}
