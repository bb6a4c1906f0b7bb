using CustomNetwork;

namespace TangentFramework.HttpNetwork
{
    /// <summary>
    /// A server reply. ERROR is ERROR_NONE on success; each reply class adds the fields it carries.
    /// </summary>
    public class Packet
    {
        public GameErrorCode ERROR;
    }
}
