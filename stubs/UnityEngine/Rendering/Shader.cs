// Stand-in for UnityEngine.Shader (Unity engine, not available here): Shader.Find gives the one shader of that
// name (any name is found); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public partial class Shader : Object {
		static readonly Dictionary<string, Shader> byName = new Dictionary<string, Shader>();
		/// <summary>
		/// Unlike Unity, never null for an unknown name.
		/// </summary>
		public static Shader Find(string name) {
			if (!byName.TryGetValue(name, out Shader shader)) byName[name] = shader = new Shader { name = name };
			return shader;
		}
	}
}
