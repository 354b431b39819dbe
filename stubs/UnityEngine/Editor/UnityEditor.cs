// Stand-in for the UnityEditor namespace (Unity's editor assembly, not available here): the game only names it
// in a `using` (PlantStatsTests) and calls none of its members; this marker type makes the namespace exist.
namespace UnityEditor {
	internal static class EditorNamespace { }
}
