namespace CustomNetwork
{
    /// <summary>
    /// The error code of a reply. ERROR_NETWORK is set by the client when no reply came;
    /// the server's other codes are shown by number.
    /// </summary>
    public enum GameErrorCode
    {
        ERROR_NONE = 0,
        ERROR_NETWORK = 1,
    }
}
