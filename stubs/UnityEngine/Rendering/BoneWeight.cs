// Stand-in for UnityEngine.BoneWeight (Unity engine, not available here): up to four bone indices and weights of a vertex.
using System;

namespace UnityEngine {
	[Serializable]
	public struct BoneWeight : IEquatable<BoneWeight> {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;

		public bool Equals(BoneWeight o) {
			return boneIndex0 == o.boneIndex0 && boneIndex1 == o.boneIndex1 && boneIndex2 == o.boneIndex2 && boneIndex3 == o.boneIndex3
				&& weight0 == o.weight0 && weight1 == o.weight1 && weight2 == o.weight2 && weight3 == o.weight3;
		}
		public override bool Equals(object other) { return other is BoneWeight o && Equals(o); }
		public override int GetHashCode() { return boneIndex0.GetHashCode() ^ (weight0.GetHashCode() << 2); }
		public static bool operator ==(BoneWeight a, BoneWeight b) { return a.Equals(b); }
		public static bool operator !=(BoneWeight a, BoneWeight b) { return !a.Equals(b); }
	}
}
