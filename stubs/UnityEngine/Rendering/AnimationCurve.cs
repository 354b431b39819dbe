// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine, not available here): keys kept sorted by time
// (AddKey inserts in place and refuses a second key at the same time, as Unity does), with length, the indexer
// and Linear (tangents are stored, not used; nothing evaluates a curve here).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[Serializable]
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}

	[Serializable]
	public class AnimationCurve {
		List<Keyframe> list = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys {
			get { return list.ToArray(); }
			set { list = new List<Keyframe>(); foreach (Keyframe k in value) AddKey(k); }
		}
		public int length { get { return list.Count; } }
		public Keyframe this[int index] { get { return list[index]; } }

		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key) {
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			if (i < list.Count && list[i].time == key.time) return -1;
			list.Insert(i, key);
			return i;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
		}
	}
}
