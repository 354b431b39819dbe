// Stand-in for a mesh asset (Unity engine, not available here), in a plain text form of the stand-in's own,
// loaded from Assets/Resources/<name>.mesh by Resources.Load (and named from a prefab as @<name>):
//   v X Y Z                 a vertex, in file order
//   f A B C [D]             a face of 1-based vertex indices: a triangle, or a quad (split in two triangles)
//   shape NAME WEIGHT       a blend-shape frame (frames of one shape by increasing weight, at most 100); the
//   d X Y Z                 `d` lines after it are its vertex offsets, one for each vertex in order
// Lines starting with # are comments.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	internal static class MeshText {
		internal static Object ReadFile(string file) { return Read(File.ReadAllText(file)); }

		internal static Mesh Read(string text) {
			var vertices = new List<Vector3>();
			var triangles = new List<int>();
			var shapes = new List<KeyValuePair<string, float>>();
			var deltas = new List<List<Vector3>>();
			foreach (string rawLine in text.Split('\n')) {
				string[] p = rawLine.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (p.Length == 0 || p[0].StartsWith("#")) continue;
				switch (p[0]) {
					case "v": vertices.Add(Vec(p)); break;
					case "f":
						for (int k = 2; k + 1 < p.Length; k++) {
							triangles.Add(int.Parse(p[1]) - 1); triangles.Add(int.Parse(p[k]) - 1); triangles.Add(int.Parse(p[k + 1]) - 1);
						}
						break;
					case "shape":
						shapes.Add(new KeyValuePair<string, float>(p[1], float.Parse(p[2], CultureInfo.InvariantCulture)));
						deltas.Add(new List<Vector3>());
						break;
					case "d": deltas[deltas.Count - 1].Add(Vec(p)); break;
					default: throw new FormatException("Mesh: unknown line " + rawLine.Trim());
				}
			}
			var mesh = new Mesh();
			mesh.vertices = vertices.ToArray();
			mesh.triangles = triangles.ToArray();
			mesh.RecalculateNormals();
			for (int s = 0; s < shapes.Count; s++)
				mesh.AddBlendShapeFrame(shapes[s].Key, shapes[s].Value, deltas[s].ToArray(), null, null);
			return mesh;
		}

		static Vector3 Vec(string[] p) {
			return new Vector3(float.Parse(p[1], CultureInfo.InvariantCulture), float.Parse(p[2], CultureInfo.InvariantCulture), float.Parse(p[3], CultureInfo.InvariantCulture));
		}
	}

	public static partial class Resources {
		static readonly bool meshReader = AddReader(".mesh", typeof(Mesh), MeshText.ReadFile);
	}
}
