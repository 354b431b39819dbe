// Stand-in for Unity's UnityEngine.Events namespace (Unity engine, not available here): a test file names the
// namespace in a using directive and uses nothing of it, so it holds only its plainest type.
namespace UnityEngine.Events {
	public delegate void UnityAction();
}
