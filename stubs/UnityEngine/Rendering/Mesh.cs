// Stand-in for UnityEngine.Mesh and MeshTopology (Unity engine, not available here): vertex positions and uv
// (getters return copies, in the order set), submeshes of triangles or quads, bounds computed from the
// vertices, RecalculateBounds, Instantiate as a deep copy. Partial: skinning data lives in Mesh.Skinning.cs.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public enum MeshTopology { Triangles = 0, Quads = 2 }

	public sealed partial class Mesh : Object {
		Vector3[] m_Vertices = new Vector3[0];
		Vector2[] m_UV = new Vector2[0];
		List<int[]> m_Indices = new List<int[]> { new int[0] };
		List<MeshTopology> m_Topology = new List<MeshTopology> { MeshTopology.Triangles };
		Bounds m_Bounds;

		public int vertexCount { get { return m_Vertices.Length; } }

		public Vector3[] vertices {
			get { return (Vector3[])m_Vertices.Clone(); }
			set { m_Vertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); RecalculateBounds(); }
		}
		public Vector2[] uv {
			get { return (Vector2[])m_UV.Clone(); }
			set { m_UV = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
		}
		public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

		public int subMeshCount {
			get { return m_Indices.Count; }
			set {
				while (m_Indices.Count > value) { m_Indices.RemoveAt(m_Indices.Count - 1); m_Topology.RemoveAt(m_Topology.Count - 1); }
				while (m_Indices.Count < value) { m_Indices.Add(new int[0]); m_Topology.Add(MeshTopology.Triangles); }
			}
		}

		// All submeshes as triangles (a quad a, b, c, d gives a, b, c and a, c, d); setting makes one triangle submesh.
		public int[] triangles {
			get {
				var all = new List<int>();
				for (int i = 0; i < m_Indices.Count; i++) all.AddRange(GetTriangles(i));
				return all.ToArray();
			}
			set { subMeshCount = 1; SetIndices(value, MeshTopology.Triangles, 0); }
		}

		public void SetIndices(int[] indices, MeshTopology topology, int submesh) { SetIndices(indices, topology, submesh, true); }
		public void SetIndices(int[] indices, MeshTopology topology, int submesh, bool calculateBounds) {
			if (submesh >= subMeshCount) subMeshCount = submesh + 1;
			m_Indices[submesh] = indices == null ? new int[0] : (int[])indices.Clone();
			m_Topology[submesh] = topology;
			if (calculateBounds) RecalculateBounds();
		}
		public int[] GetIndices(int submesh) { return (int[])m_Indices[submesh].Clone(); }
		public int[] GetTriangles(int submesh) {
			int[] indices = m_Indices[submesh];
			if (m_Topology[submesh] == MeshTopology.Triangles) return (int[])indices.Clone();
			if (m_Topology[submesh] != MeshTopology.Quads) return new int[0];
			var result = new List<int>();
			for (int q = 0; q + 3 < indices.Length; q += 4) {
				result.Add(indices[q]); result.Add(indices[q + 1]); result.Add(indices[q + 2]);
				result.Add(indices[q]); result.Add(indices[q + 2]); result.Add(indices[q + 3]);
			}
			return result.ToArray();
		}

		public void RecalculateBounds() {
			if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = m_Vertices[0], max = m_Vertices[0];
			foreach (Vector3 v in m_Vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			m_Bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Normals are not kept: nothing reads them.
		public void RecalculateNormals() { }

		// Instantiate: every array (also those of the other partial files) is copied, not shared.
		protected internal override Object CloneAsset() {
			var copy = (Mesh)base.CloneAsset();
			foreach (FieldInfo f in typeof(Mesh).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
				if (f.GetValue(copy) is Array array) f.SetValue(copy, array.Clone());
			copy.m_Indices = m_Indices.ConvertAll(a => (int[])a.Clone());
			copy.m_Topology = new List<MeshTopology>(m_Topology);
			return copy;
		}
	}
}
