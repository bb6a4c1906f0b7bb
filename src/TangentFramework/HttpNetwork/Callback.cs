namespace TangentFramework.HttpNetwork
{
    /// <summary>
    /// Receives the reply of a request, or a packet with an error code when there was none.
    /// </summary>
    public delegate void Callback(Packet p);
}
