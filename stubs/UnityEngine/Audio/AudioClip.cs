// Stand-in for UnityEngine.AudioClip (Unity engine, not available here): a sound asset that holds only its length.
// Resources.Load reads it from a .clip text file holding a line "length SECONDS" (an empty file is 0 s long).
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public sealed class AudioClip : Object {
		float lengthInSeconds;
		public float length { get { return lengthInSeconds; } }

		internal static Object ReadFile(string path) {
			var clip = new AudioClip();
			foreach (string line in File.ReadAllLines(path)) {
				string[] words = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 2 && words[0] == "length") clip.lengthInSeconds = float.Parse(words[1], CultureInfo.InvariantCulture);
			}
			return clip;
		}
	}
}
