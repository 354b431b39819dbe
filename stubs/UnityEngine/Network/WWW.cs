// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here). There is no network here:
// every request completes at once with an error, and nothing connects to the address it names.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class WWWForm {
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
	}

	public sealed class WWW {
		public readonly string url;
		public WWW(string url) { this.url = url; }
		public WWW(string url, WWWForm form) : this(url) { }
		public bool isDone { get { return true; } }
		public string error { get { return "Cannot connect to destination host (no network)"; } }
		public string text { get { return ""; } }
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
	}
}
