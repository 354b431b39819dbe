// Stand-in for UnityEngine.AssetBundle (Unity engine, not available here). A real bundle is a Unity binary; the
// stand-in reads a plain text file of its own instead, each asset starting with a header line:
//   --- text NAME                  the lines up to the next header are the asset's text (a TextAsset)
//   --- text NAME from PATH        the text is the file at PATH, relative to the bundle file (shared data)
//   --- image NAME WIDTH HEIGHT    a blank image: loaded as a Sprite or as a Texture2D
//   --- prefab NAME                the lines up to the next header describe a GameObject (see PrefabText)
//   --- mesh NAME                  the lines up to the next header are a Mesh in OBJ form (AssetBundle.Mesh.cs)
// Lines before the first header are comments. LoadAsset finds an asset by name, ignoring case and a missing
// extension, and gives null when it is absent or not of the type asked for; each asset is made once.
// Unload destroys the bundle (it then compares == null and loads nothing), and with true its loaded assets.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	public sealed partial class AssetBundle : Object {
		sealed class Entry {
			public string kind, name, text;
			public int width, height;
			public readonly Dictionary<Type, Object> made = new Dictionary<Type, Object>();
		}
		readonly List<Entry> entries = new List<Entry>();

		AssetBundle() { }

		public static AssetBundle LoadFromFile(string path) {
			if (!File.Exists(path)) {
				Debug.LogError("no asset bundle file " + path);
				return null;
			}
			var bundle = new AssetBundle { name = Path.GetFileNameWithoutExtension(path) };
			Entry current = null;
			var lines = new List<string>();
			foreach (string rawLine in File.ReadAllText(path).Replace("\r\n", "\n").Split('\n')) {
				if (!rawLine.StartsWith("--- ")) {
					if (current != null) lines.Add(rawLine);
					continue;
				}
				bundle.Close(current, lines);
				string[] header = rawLine.Substring(4).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				current = new Entry { kind = header[0], name = header[1] };
				if (current.kind == "image") {
					current.width = int.Parse(header[2]);
					current.height = int.Parse(header[3]);
				} else if (header.Length > 3 && header[2] == "from") {
					current.text = File.ReadAllText(Path.Combine(Path.GetDirectoryName(path), header[3])).Replace("\r\n", "\n");
				}
			}
			bundle.Close(current, lines);
			return bundle;
		}

		void Close(Entry entry, List<string> lines) {
			if (entry != null) {
				if (entry.text == null) {
					while (lines.Count > 0 && lines[lines.Count - 1] == "") lines.RemoveAt(lines.Count - 1);
					entry.text = string.Join("\n", lines);
				}
				entries.Add(entry);
			}
			lines.Clear();
		}

		static bool SameName(string asked, string stored) {
			return string.Equals(asked, stored, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(asked, Path.GetFileNameWithoutExtension(stored), StringComparison.OrdinalIgnoreCase);
		}

		public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type) {
			if (destroyed) return null;
			foreach (Entry entry in entries) {
				if (!SameName(name, entry.name)) continue;
				if (entry.made.TryGetValue(type, out Object made) && made) return made;
				Object asset = Make(entry, type);
				if (asset == null) continue;
				asset.name = Path.GetFileNameWithoutExtension(entry.name);
				entry.made[type] = asset;
				return asset;
			}
			return null;
		}

		Object Make(Entry entry, Type type) {
			switch (entry.kind) {
				case "text":
					return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(entry.text) : null;
				case "mesh":
					return type.IsAssignableFrom(typeof(Mesh)) ? ReadMesh(entry.text) : null;
				case "prefab":
					return type.IsAssignableFrom(typeof(GameObject)) ? PrefabText.Read(entry.text, n => LoadAsset(n)) : null;
				case "image":
					if (type.IsAssignableFrom(typeof(Texture2D)))
						return new Texture2D(entry.width, entry.height);
					return type.IsAssignableFrom(typeof(Sprite)) ? new Sprite() : null;
			}
			return null;
		}

		public void Unload(bool unloadAllLoadedObjects) {
			if (unloadAllLoadedObjects)
				foreach (Entry entry in entries)
					foreach (Object asset in entry.made.Values) if (asset) Engine.DestroyNow(asset);
			destroyed = true;
		}
	}
}
