namespace CustomNetwork
{
    /// <summary>
    /// The error code of a reply. ERROR_NETWORK is set by the client when no reply came.
    /// </summary>
    public enum GameErrorCode
    {
        ERROR_NONE = 0,
        ERROR_NETWORK = 1,
        ERROR_UNKNOWN_REQUEST = 2,
        ERROR_NOT_FOUND = 3,
        ERROR_NOT_ENOUGH_PRICE = 4,
    }
}
