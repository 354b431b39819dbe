// Stand-in for UnityEngine.Animator (Unity engine, not available here): nothing is played.
// (Issue 11 writes the full Animator stand-ins; this is only what the builders need until they land.)
namespace UnityEngine {
	public sealed class Animator : Behaviour { }
}
