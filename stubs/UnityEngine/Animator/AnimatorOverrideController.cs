// Stand-in for UnityEngine.AnimatorOverrideController (Unity engine, not available here): an animator controller asset.
// (Issue 11 writes the full Animator stand-ins; this is only what the builders need until they land.)
namespace UnityEngine {
	public class AnimatorOverrideController : RuntimeAnimatorController { }
}
