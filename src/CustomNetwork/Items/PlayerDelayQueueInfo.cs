using System;

namespace CustomNetwork
{
    /// <summary>
    /// A pending account deletion.
    /// </summary>
    public class PlayerDelayQueueInfo
    {
        public DateTime executiondatetime;
    }
}
