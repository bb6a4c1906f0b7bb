// Namespaces the back key's manager names and nothing of the game fills.
namespace TCF
{
}

namespace TCF.View
{
}

namespace TCF.Model
{
}

namespace TCF.Controller
{
}

namespace Tangent.Model
{
}
