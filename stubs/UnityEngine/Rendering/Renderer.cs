// Stand-in for UnityEngine.Renderer, MeshRenderer and MeshFilter (Unity engine, not available here): they keep
// their mesh and materials and nothing is drawn. As in Unity, reading `material` gives the renderer its own copy
// of the shared material the first time ("… (Instance)"); `bounds` is the world-space box around the mesh.

namespace UnityEngine.Rendering {
	public enum ShadowCastingMode { Off = 0, On = 1 }
	public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}

namespace UnityEngine {
	public partial class Renderer : Component {
		Material shared;
		public bool enabled = true;
		public bool receiveShadows = true;
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool castShadows {
			get { return shadowCastingMode != Rendering.ShadowCastingMode.Off; }
			set { shadowCastingMode = value ? Rendering.ShadowCastingMode.On : Rendering.ShadowCastingMode.Off; }
		}

		public Material material {
			get {
				if (shared != null && !ReferenceEquals(shared.owner, this)) {
					Material copy = new Material(shared);
					copy.name = shared.name + " (Instance)";
					copy.owner = this;
					shared = copy;
				}
				return shared;
			}
			set { shared = value; }
		}

		// The mesh whose vertices the renderer shows, in its own local space (before any skinning).
		internal virtual Mesh RenderedMesh() { return GetComponent<MeshFilter>()?.sharedMesh; }

		public virtual Bounds bounds {
			get {
				Mesh mesh = RenderedMesh();
				if (mesh == null) return new Bounds(transform.position, Vector3.zero);
				return TransformedBounds(mesh.bounds, transform.localToWorldMatrix);
			}
		}

		internal static Bounds TransformedBounds(Bounds local, Matrix4x4 m) {
			Vector3 lo = local.min, hi = local.max;
			var result = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
				result.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? lo.x : hi.x, (i & 2) == 0 ? lo.y : hi.y, (i & 4) == 0 ? lo.z : hi.z)));
			return result;
		}
	}

	public partial class MeshRenderer : Renderer { }

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh;
		/// <summary>
		/// Gives sharedMesh itself, unlike Unity, which makes the filter its own copy on first
		/// read.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}
}
