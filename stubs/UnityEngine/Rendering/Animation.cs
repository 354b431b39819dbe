// Stand-in for UnityEngine's legacy animation: AnimationClip (curves set by path and property, kept only),
// Animation (its clips as AnimationStates, which one plays) and AnimationState. Nothing is sampled or moved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public sealed class AnimationClip : Object {
		internal readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
		public bool legacy;
		public WrapMode wrapMode;
		public float frameRate = 60f;

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			string key = relativePath + "|" + type.Name + "|" + propertyName;
			curves.RemoveAll(c => c.Key == key);
			if (curve != null) curves.Add(new KeyValuePair<string, AnimationCurve>(key, curve));
		}
		public void ClearCurves() { curves.Clear(); }
		public void EnsureQuaternionContinuity() { }
		public float length {
			get { return curves.Count == 0 ? 0f : curves.Max(c => c.Value.length == 0 ? 0f : c.Value[c.Value.length - 1].time); }
		}
	}

	public sealed class AnimationState {
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		public float time;
		public float weight;
		public bool enabled;
		public WrapMode wrapMode;
		public float length { get { return clip == null ? 0f : clip.length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		public int GetClipCount() { return states.Count; }

		public void AddClip(AnimationClip clip, string newName) {
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip == null ? WrapMode.Default : clip.wrapMode });
		}
		public void RemoveClip(string clipName) { states.RemoveAll(s => s.name == clipName); }

		public bool Play() { return clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? ""); }
		public bool Play(string animation) {
			AnimationState state = this[animation];
			if (state == null) return false;
			foreach (AnimationState s in states) { s.enabled = s == state; s.weight = s == state ? 1f : 0f; }
			state.time = 0f;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.enabled = false; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public bool isPlaying { get { return states.Any(s => s.enabled); } }
	}
}
