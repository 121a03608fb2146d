// Stand-in for the I2 Localization library: the game imports its namespace but uses none of its names.
namespace I2.Loc { internal static class NamespaceMarker { } }
