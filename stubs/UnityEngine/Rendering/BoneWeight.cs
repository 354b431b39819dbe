// Stand-in for UnityEngine.BoneWeight (Unity engine, not available here): up to four bone indices and weights of a vertex.
using System;

namespace UnityEngine {
	[Serializable]
	public struct BoneWeight {
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
		public float weight0, weight1, weight2, weight3;
	}
}
