// Stand-in: the game imports Microsoft.Xna.Framework.Net and .Media but uses nothing in them;
// these empty types only let the two namespaces exist.
namespace Microsoft.Xna.Framework.Net
{
	internal static class NamespaceMarker { }
}

namespace Microsoft.Xna.Framework.Media
{
	internal static class NamespaceMarker { }
}
