// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine, not available here): an animator controller asset.
// (Issue 11 writes the full Animator stand-ins; this is only what the builders need until they land.)
namespace UnityEngine {
	public class RuntimeAnimatorController : Object { }
}
