// Stand-in for UnityEngine.Resources (Unity engine, not available here), its part for prefabs: a `.prefab` file
// under Assets/Resources is a GameObject in PrefabText's form; its @ASSET values are loaded from Resources.
using System.IO;

namespace UnityEngine {
	public static partial class Resources {
		static readonly bool prefabReader = AddReader(".prefab", typeof(GameObject), file => PrefabText.Read(File.ReadAllText(file), Load));
	}
}
