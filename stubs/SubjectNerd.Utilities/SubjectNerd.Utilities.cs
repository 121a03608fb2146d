// Stand-in for the SubjectNerd.Utilities editor library: the game imports its namespace but uses none of its names.
namespace SubjectNerd.Utilities { internal static class NamespaceMarker { } }
