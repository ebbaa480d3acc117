// Placeholders of namespaces that scripts name in using lines only (plain; see README).
namespace JoostenProductions
{
    /// <summary>There only so the namespace exists for a using line.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameTuts.Helper
{
    /// <summary>There only so the namespace exists for a using line.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace GlobalVariables
{
    /// <summary>There only so the namespace exists for a using line.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
