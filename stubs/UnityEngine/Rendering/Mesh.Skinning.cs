// Stand-in for UnityEngine.Mesh (Unity engine, not available here), part 2: bone weights (one per vertex), bind
// poses and blend shapes, the data of skinned meshes. Arrays are copied in and out and never changed in place,
// so a copied mesh keeps its own.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public partial class Mesh {
		BoneWeight[] boneWeightData = new BoneWeight[0];
		Matrix4x4[] bindposeData = new Matrix4x4[0];
		BlendShape[] blendShapeData = new BlendShape[0];

		sealed class BlendShape {
			public string name;
			public float[] frameWeights;
			public Vector3[][] frameDeltas;
		}

		public BoneWeight[] boneWeights {
			get { return (BoneWeight[])boneWeightData.Clone(); }
			set {
				if (value != null && value.Length != 0 && value.Length != vertexCount)
					throw new ArgumentException("Mesh.boneWeights takes one weight per vertex");
				boneWeightData = value == null ? new BoneWeight[0] : (BoneWeight[])value.Clone();
			}
		}
		public Matrix4x4[] bindposes {
			get { return (Matrix4x4[])bindposeData.Clone(); }
			set { bindposeData = value == null ? new Matrix4x4[0] : (Matrix4x4[])value.Clone(); }
		}

		public int blendShapeCount { get { return blendShapeData.Length; } }

		// Frames must come in increasing weight; normals and tangents are not kept.
		public void AddBlendShapeFrame(string shapeName, float frameWeight, Vector3[] deltaVertices, Vector3[] deltaNormals, Vector3[] deltaTangents) {
			if (deltaVertices.Length != vertexCount) throw new ArgumentException("Mesh.AddBlendShapeFrame takes one delta per vertex");
			var shapes = new List<BlendShape>(blendShapeData);
			BlendShape shape = shapes.Find(s => s.name == shapeName);
			var frame = (Vector3[])deltaVertices.Clone();
			if (shape == null) shapes.Add(new BlendShape { name = shapeName, frameWeights = new[] { frameWeight }, frameDeltas = new[] { frame } });
			else {
				int index = shapes.IndexOf(shape);
				var weights = new List<float>(shape.frameWeights) { frameWeight };
				var deltas = new List<Vector3[]>(shape.frameDeltas) { frame };
				shapes[index] = new BlendShape { name = shapeName, frameWeights = weights.ToArray(), frameDeltas = deltas.ToArray() };
			}
			blendShapeData = shapes.ToArray();
		}

		// The vertex offsets of a blend shape at a weight (0-100), interpolated between its frames as Unity does.
		internal Vector3[] BlendShapeDelta(int shapeIndex, float weight) {
			BlendShape s = blendShapeData[shapeIndex];
			int n = s.frameWeights.Length;
			int upper = 0;
			while (upper < n - 1 && s.frameWeights[upper] < weight) upper++;
			float lowerWeight = upper == 0 ? 0f : s.frameWeights[upper - 1];
			float span = s.frameWeights[upper] - lowerWeight;
			float t = span == 0f ? 1f : (weight - lowerWeight) / span;
			var result = new Vector3[s.frameDeltas[upper].Length];
			for (int i = 0; i < result.Length; i++) {
				Vector3 lower = upper == 0 ? Vector3.zero : s.frameDeltas[upper - 1][i];
				result[i] = lower + (s.frameDeltas[upper][i] - lower) * t;
			}
			return result;
		}
	}
}
