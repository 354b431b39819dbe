// Stand-in for UnityEngine.SkinnedMeshRenderer (Unity engine, not available here): its mesh, bones and blend-shape
// weights. The pose is computed for real where the game reads it: BakeMesh and bounds apply the blend shapes and,
// when bones, bind poses and bone weights are set, linear blend skinning; nothing is drawn.

namespace UnityEngine {
	public class SkinnedMeshRenderer : Renderer {
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		float[] blendShapeWeights = new float[0];

		internal override Mesh RenderedMesh() { return sharedMesh; }

		public void SetBlendShapeWeight(int index, float value) {
			if (index >= blendShapeWeights.Length) System.Array.Resize(ref blendShapeWeights, index + 1);
			blendShapeWeights[index] = value;
		}

		// The posed vertices in world space.
		Vector3[] PosedWorldVertices() {
			Vector3[] v = sharedMesh.vertices;
			for (int s = 0; s < sharedMesh.blendShapeCount && s < blendShapeWeights.Length; s++) {
				if (blendShapeWeights[s] == 0f) continue;
				Vector3[] delta = sharedMesh.BlendShapeDelta(s, blendShapeWeights[s]);
				for (int i = 0; i < v.Length && i < delta.Length; i++) v[i] += delta[i];
			}
			BoneWeight[] weights = sharedMesh.boneWeights;
			Matrix4x4[] bindposes = sharedMesh.bindposes;
			bool skinned = bones != null && bones.Length > 0 && weights.Length == v.Length && bindposes.Length > 0;
			Matrix4x4 toWorld = transform.localToWorldMatrix;
			if (!skinned) {
				for (int i = 0; i < v.Length; i++) v[i] = toWorld.MultiplyPoint3x4(v[i]);
				return v;
			}
			var skin = new Matrix4x4[bones.Length];
			for (int b = 0; b < bones.Length; b++)
				skin[b] = bones[b] != null && b < bindposes.Length ? bones[b].localToWorldMatrix * bindposes[b] : toWorld;
			for (int i = 0; i < v.Length; i++) {
				BoneWeight w = weights[i];
				Vector3 p = Vector3.zero;
				float total = 0f;
				foreach (var pair in new[] { (w.boneIndex0, w.weight0), (w.boneIndex1, w.weight1), (w.boneIndex2, w.weight2), (w.boneIndex3, w.weight3) }) {
					if (pair.Item2 == 0f || pair.Item1 < 0 || pair.Item1 >= skin.Length) continue;
					p += skin[pair.Item1].MultiplyPoint3x4(v[i]) * pair.Item2;
					total += pair.Item2;
				}
				v[i] = total > 0f ? p / total : toWorld.MultiplyPoint3x4(v[i]);
			}
			return v;
		}

		// The current pose into `mesh`, in this renderer's local space.
		public void BakeMesh(Mesh mesh) {
			if (sharedMesh == null) return;
			Vector3[] v = PosedWorldVertices();
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			for (int i = 0; i < v.Length; i++) v[i] = toLocal.MultiplyPoint3x4(v[i]);
			mesh.vertices = v;
			mesh.triangles = sharedMesh.triangles;
		}

		public override Bounds bounds {
			get {
				if (sharedMesh == null || sharedMesh.vertexCount == 0) return new Bounds(transform.position, Vector3.zero);
				Vector3[] v = PosedWorldVertices();
				var result = new Bounds(v[0], Vector3.zero);
				foreach (Vector3 p in v) result.Encapsulate(p);
				return result;
			}
		}
	}
}
