// Stand-in for UnityEngine.RuntimeAnimatorController (Unity engine, not available here): an animator controller
// asset reduced to what an Animator reports: its entry state, its parameters with their defaults, and the state
// each trigger leads to. Nothing is animated. As an asset file (Resources, *.controller) it is text, one entry a line:
//   state NAME          the entry state
//   float NAME VALUE    a float parameter and its default
//   trigger NAME STATE  a trigger and the state it leads to
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public class RuntimeAnimatorController : Object {
		internal string entryState = "";
		internal readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		internal readonly Dictionary<string, string> triggers = new Dictionary<string, string>();

		internal static RuntimeAnimatorController Parse(string name, string text) {
			var controller = new RuntimeAnimatorController { name = name };
			foreach (string line in text.Split('\n')) {
				string[] p = line.Trim().Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
				if (p.Length >= 2 && p[0] == "state") controller.entryState = p[1];
				else if (p.Length >= 3 && p[0] == "float") controller.floats[p[1]] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p.Length >= 3 && p[0] == "trigger") controller.triggers[p[1]] = p[2];
			}
			return controller;
		}

		// The controller whose states and parameters this one has (itself, or the one an override wraps).
		internal virtual RuntimeAnimatorController Definition { get { return this; } }
	}
}
