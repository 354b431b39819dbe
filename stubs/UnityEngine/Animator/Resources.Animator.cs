// Stand-in for UnityEngine.Resources (Unity engine, not available here), continued: animator controllers load
// from Resources/<name>.controller in RuntimeAnimatorController's text format.
using System.IO;

namespace UnityEngine {
	public static partial class Resources {
		static readonly bool animatorControllerReader =
			AddReader(".controller", typeof(RuntimeAnimatorController), file => RuntimeAnimatorController.Parse(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file)));
	}
}
