// Stand-in for UnityEngine.Audio's AudioMixer, AudioMixerGroup and AudioMixerSnapshot (Unity engine, not
// available here): a mixer keeps the values of its exposed parameters (named when the scene makes it); groups and
// snapshots are plain (a transition only records the snapshot). Nothing is heard.
using System.Collections.Generic;

namespace UnityEngine.Audio {
	public class AudioMixer : Object {
		readonly Dictionary<string, float> exposedParameters = new Dictionary<string, float>();
		internal AudioMixerSnapshot currentSnapshot;

		public AudioMixer(params string[] exposedParameterNames) {
			foreach (string name in exposedParameterNames) exposedParameters[name] = 0f;
		}
		public bool GetFloat(string name, out float value) { return exposedParameters.TryGetValue(name, out value); }
		public bool SetFloat(string name, float value) {
			if (!exposedParameters.ContainsKey(name)) return false;
			exposedParameters[name] = value;
			return true;
		}
	}

	public class AudioMixerGroup : Object {
		public AudioMixer audioMixer;
	}

	public class AudioMixerSnapshot : Object {
		public AudioMixer audioMixer;
		public void TransitionTo(float timeToReach) { if (audioMixer != null) audioMixer.currentSnapshot = this; }
	}
}
