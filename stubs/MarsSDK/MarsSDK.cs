// Stand-in for the MarsSDK library: the game imports its namespace but uses none of its names.
namespace MarsSDK { internal static class NamespaceMarker { } }
