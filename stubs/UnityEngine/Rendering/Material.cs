// Stand-in for UnityEngine.Material (Unity engine, not available here): a material keeps its shader, colour,
// render queue, keywords and named properties (stored only: nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine {
	public partial class Material : Object {
		internal Renderer owner;
		Dictionary<string, float> floats = new Dictionary<string, float>();
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		HashSet<string> keywords = new HashSet<string>();
		public Shader shader;
		public Color color = Color.white;
		/// <summary>
		/// The queue always starts at 2000, whatever the shader. In Unity, a new material uses its
		/// shader's queue until one is set.
		/// </summary>
		public int renderQueue = 2000;

		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) {
			shader = source.shader; color = source.color; renderQueue = source.renderQueue; name = source.name;
			floats = new Dictionary<string, float>(source.floats);
			textures = new Dictionary<string, Texture>(source.textures);
			keywords = new HashSet<string>(source.keywords);
		}

		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0f; }
		public void SetInt(string property, int value) { floats[property] = value; }
		public void SetTexture(string property, Texture value) { textures[property] = value; }
		public void EnableKeyword(string keyword) { keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { keywords.Remove(keyword); }

		protected internal override Object CloneAsset() { return new Material(this); }
	}
}
