/// <summary>
/// The game's namespace that ATBuddy names; it holds nothing that the code uses.
/// </summary>
namespace AT
{
}
