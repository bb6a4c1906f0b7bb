/// <summary>
/// The game's namespace that ATBattleManager names; it holds nothing that the code uses.
/// </summary>
namespace DeveloperIDs
{
}
