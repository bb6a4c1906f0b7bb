// Stands in for the Unity engine: the navigation namespace, which the game names but does not call.
namespace UnityEngine.AI
{
}
