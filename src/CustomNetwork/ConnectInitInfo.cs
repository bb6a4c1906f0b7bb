namespace CustomNetwork
{
    /// <summary>
    /// Reply to ConnectInit: error-log switch (l), server type (t), the passed iOS version (v) and
    /// the EU flag (eu, "n" outside the EU).
    /// </summary>
    public class ConnectInitInfo : CommonPacket
    {
        public int l;
        public int t;
        public string v;
        public string eu;
    }
}
