/// <summary>
/// Named by a using directive; the table classes themselves stay in the global namespace.
/// </summary>
namespace DataTable
{
}
