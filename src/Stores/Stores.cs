/// <summary>
/// Named by a using directive of OngoingGameDataMgr; it holds nothing that the code uses.
/// </summary>
namespace Stores
{
}
