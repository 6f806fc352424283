// Stand-in for the Minotro drawing and utility libraries: src imports their namespaces but uses
// nothing from them, so each namespace only needs to exist.
namespace Minotro.Drawing
{
    internal static class Placeholder
    {
    }
}

namespace Minotro.Utility
{
    internal static class Placeholder
    {
    }
}
