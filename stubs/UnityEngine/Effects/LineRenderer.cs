// Stand-in for UnityEngine.LineRenderer (Unity engine, not available here): keeps its points and widths; nothing is drawn.
namespace UnityEngine {
	public sealed class LineRenderer : Renderer {
		Vector3[] points = new Vector3[0];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;

		public int positionCount { get { return points.Length; } set { System.Array.Resize(ref points, value); } }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetPosition(int index, Vector3 position) { points[index] = position; }
	}
}
