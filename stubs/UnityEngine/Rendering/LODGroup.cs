// Stand-in for UnityEngine.LODGroup and LOD (Unity engine, not available here): the levels are kept; nothing is drawn.
using System;

namespace UnityEngine {
	[Serializable]
	public struct LOD {
		public float screenRelativeTransitionHeight;
		public Renderer[] renderers;
		public LOD(float screenRelativeTransitionHeight, Renderer[] renderers) {
			this.screenRelativeTransitionHeight = screenRelativeTransitionHeight;
			this.renderers = renderers;
		}
	}

	public sealed class LODGroup : Component {
		LOD[] lods = new LOD[0];
		public void SetLODs(LOD[] scriptingLODs) { lods = (LOD[])scriptingLODs.Clone(); }
	}
}
