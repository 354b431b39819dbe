// Stand-in for a mesh kept in an asset bundle (Unity engine, not available here): a bundle's "mesh" asset is read
// from the OBJ subset a placeholder needs, "v X Y Z" vertices and "f A B C [D]" faces (1-based, "A/…" allowed);
// a mesh whose faces all have four vertices gets one quad submesh, any other one triangles.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public sealed partial class AssetBundle {
		static Mesh ReadMesh(string text) {
			var vertices = new List<Vector3>();
			var faces = new List<int[]>();
			foreach (string line in text.Split('\n')) {
				string[] words = line.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length > 3 && words[0] == "v")
					vertices.Add(new Vector3(Number(words[1]), Number(words[2]), Number(words[3])));
				else if (words.Length > 3 && words[0] == "f") {
					var face = new int[words.Length - 1];
					for (int i = 1; i < words.Length; i++) face[i - 1] = int.Parse(words[i].Split('/')[0], CultureInfo.InvariantCulture) - 1;
					faces.Add(face);
				}
			}
			bool quads = faces.Count > 0 && faces.TrueForAll(f => f.Length == 4);
			var indices = new List<int>();
			foreach (int[] f in faces) {
				if (quads) indices.AddRange(f);
				else for (int i = 1; i + 1 < f.Length; i++) { indices.Add(f[0]); indices.Add(f[i]); indices.Add(f[i + 1]); }
			}
			var mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.SetIndices(indices.ToArray(), quads ? MeshTopology.Quads : MeshTopology.Triangles, 0);
			return mesh;
		}

		static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
	}
}
