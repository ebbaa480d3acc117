// Placeholders of namespaces that scripts name in using lines only (plain; see README).
namespace JoostenProductions
{
}

namespace GameTuts.Helper
{
}

namespace GlobalVariables
{
}
