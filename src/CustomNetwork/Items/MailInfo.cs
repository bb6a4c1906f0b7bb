using System;

namespace CustomNetwork
{
    /// <summary>
    /// A mail: uid, text id, text, sender, the gifts as parallel comma lists of item ids and
    /// counts, and the claim deadline.
    /// </summary>
    public class MailInfo
    {
        public long u;
        public int t;
        public string tx;
        public string n;
        public string i;
        public string c;
        public DateTime l;
    }
}
