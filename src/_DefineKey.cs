/// <summary>
/// Keys the client and the server agree on. MarketType is the store the build sells through,
/// sent with the login.
/// </summary>
public static class _DefineKey
{
    public enum MarketType
    {
        GooglePlay = 1,
        OneStore,
        Obnenix
    }
}
