// Stand-in for the namespaces the game imports but uses nothing from (LitJson, SimpleJson, fastJSON, LuaInterface, HighlightingSystem, Joywing SDK, Thrift).
// A namespace reaches another assembly only through a type in it, hence one internal placeholder each.
namespace LitJson { internal static class NamespacePlaceholder { } }
namespace SimpleJson { internal static class NamespacePlaceholder { } }
namespace fastJSON { internal static class NamespacePlaceholder { } }
namespace LuaInterface { internal static class NamespacePlaceholder { } }
namespace HighlightingSystem { internal static class NamespacePlaceholder { } }
namespace Joywing.SDK { internal static class NamespacePlaceholder { } }
namespace Thrift { internal static class NamespacePlaceholder { } }
namespace Thrift.Protocol { internal static class NamespacePlaceholder { } }
namespace Thrift.Transport { internal static class NamespacePlaceholder { } }
