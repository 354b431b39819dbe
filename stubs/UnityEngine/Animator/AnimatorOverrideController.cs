// Stand-in for UnityEngine.AnimatorOverrideController (Unity engine, not available here): a controller that has
// another's states and parameters, with some of its clips replaced by name (kept only; nothing is played).
using System.Collections.Generic;

namespace UnityEngine {
	public class AnimatorOverrideController : RuntimeAnimatorController {
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
		public RuntimeAnimatorController runtimeAnimatorController;

		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		public AnimationClip this[string name] {
			// A name with no override gives null here; Unity returns the original clip.
			get { return overrides.TryGetValue(name, out AnimationClip clip) ? clip : null; }
			set { overrides[name] = value; }
		}

		internal override RuntimeAnimatorController Definition {
			get { return runtimeAnimatorController == null ? this : runtimeAnimatorController.Definition; }
		}
	}
}
