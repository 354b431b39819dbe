// Stand-in for UnityEngine.WWW and WWWForm (Unity engine, not available here). A request runs in the background
// with System.Net, as Unity's does: a GET, or a POST of the form's fields. Mono sends it through the proxy that
// the http_proxy environment setting names (the game's server stand-in, stubs/GameServer); without it, a
// request to the game's server fails as it would offline.
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
	public sealed class WWWForm {
		internal readonly NameValueCollection fields = new NameValueCollection();
		public void AddField(string fieldName, string value) { fields[fieldName] = value; }
	}

	public sealed class WWW {
		public readonly string url;
		readonly Task<string> answer;
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form) {
			this.url = url;
			answer = Task.Run(() => {
				using (var client = new WebClient { Encoding = Encoding.UTF8 })
					return form == null ? client.DownloadString(url) : Encoding.UTF8.GetString(client.UploadValues(url, form.fields));
			});
		}
		public bool isDone { get { return answer.IsCompleted; } }
		public string error { get { return answer.IsFaulted ? answer.Exception.InnerException.Message : null; } }
		public string text { get { return answer.Status == TaskStatus.RanToCompletion ? answer.Result : ""; } }
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
		public static string operatingSystem { get { return System.Environment.OSVersion.ToString(); } }
	}
}
