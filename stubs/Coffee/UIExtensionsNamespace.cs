// Stands in for Coffee.UIExtensions (UI effect components): the file that names it calls none of its members.
namespace Coffee.UIExtensions
{
	/// <summary>
	/// Holds the namespace open to the game: a namespace with no type in it is not seen from another
	/// assembly.
	/// </summary>
	internal static class UIExtensionsNamespace
	{
	}
}
