namespace CustomNetwork
{
    /// <summary>
    /// Ad-free membership: "Y" or "N", and the days used.
    /// </summary>
    public class MembershipInfo
    {
        public string membership;
        public int membership_count;
    }
}
