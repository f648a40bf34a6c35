// Stand-in for the Unity engine: namespaces the game imports without using anything from them.
// A namespace only exists in a referenced assembly through a type, hence one internal marker type each.
namespace UnityEngine.Sprites
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
