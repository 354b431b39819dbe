// Stand-in for UnityEngine.Resources (Unity engine, not available here): Load finds the asset at
// Application.dataPath/Resources/<path>.<extension> (LoadAll: every asset in the folder <path>) and reads it in the
// stand-in's plain formats (one reader per file extension). Each file is read once and the same object returned
// after, as Unity keeps a loaded asset.
// Another asset class adds its reader from a partial file of this class, in a static field initializer:
//   static readonly bool fooReader = AddReader(".foo", typeof(Foo), file => ...);
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public static partial class Resources {
		static Dictionary<string, KeyValuePair<Type, Func<string, Object>>> readers;
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static bool AddReader(string extension, Type type, Func<string, Object> read) {
			if (readers == null) readers = new Dictionary<string, KeyValuePair<Type, Func<string, Object>>>(StringComparer.OrdinalIgnoreCase);
			readers[extension] = new KeyValuePair<Type, Func<string, Object>>(type, read);
			return true;
		}

		static readonly bool audioAndFontReaders =
			AddReader(".clip", typeof(AudioClip), AudioClip.ReadFile) &&
			AddReader(".ttf", typeof(Font), Font.ReadFile) &&
			AddReader(".otf", typeof(Font), Font.ReadFile);

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance) {
			string full = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)) {
				if (Path.GetFileNameWithoutExtension(file) != stem) continue;
				if (!readers.TryGetValue(Path.GetExtension(file), out var reader) || !systemTypeInstance.IsAssignableFrom(reader.Key)) continue;
				if (!loaded.TryGetValue(file, out Object asset) || !asset) {
					asset = reader.Value(file);
					asset.name = stem;
					loaded[file] = asset;
				}
				return asset;
			}
			return null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance) {
			string dir = Path.Combine(Path.Combine(Application.dataPath, "Resources"), path.Replace('\\', '/'));
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), systemTypeInstance))
				.Where(asset => asset != null).Distinct().ToArray();
		}
	}
}
