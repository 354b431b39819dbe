// Stand-in for UnityEngine's legacy animation: AnimationClip (curves set by path and property, kept only),
// Animation (its clips as AnimationStates, which one plays) and AnimationState. Nothing is sampled or moved.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum WrapMode { Loop = 2, PingPong = 4, Default = 0 }

	public sealed class AnimationClip : Object {
		internal readonly List<KeyValuePair<string, AnimationCurve>> curves = new List<KeyValuePair<string, AnimationCurve>>();
		public bool legacy;
		public WrapMode wrapMode;

		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) {
			string key = relativePath + "|" + type.Name + "|" + propertyName;
			curves.RemoveAll(c => c.Key == key);
			if (curve != null) curves.Add(new KeyValuePair<string, AnimationCurve>(key, curve));
		}
		/// <summary>
		/// The body is empty here. Unity rewrites the clip's rotation curve keys so that
		/// neighbouring quaternions take the shorter path.
		/// </summary>
		public void EnsureQuaternionContinuity() { }
	}

	public sealed class AnimationState {
		public AnimationClip clip;
		public string name;
		public float speed = 1f;
		internal bool playing;
	}

	public sealed class Animation : Behaviour, IEnumerable {
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;

		AnimationState State(string name) { return states.FirstOrDefault(s => s.name == name); }
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }

		public void AddClip(AnimationClip clip, string newName) {
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName });
		}

		public bool Play(string animation) {
			AnimationState state = State(animation);
			if (state == null) return false;
			foreach (AnimationState s in states) s.playing = s == state;
			return true;
		}
		public void Stop() { foreach (AnimationState s in states) s.playing = false; }
		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.playing; }
	}
}
