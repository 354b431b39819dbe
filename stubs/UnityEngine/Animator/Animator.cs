// Stand-in for UnityEngine.Animator and AnimatorStateInfo (Unity engine, not available here): nothing is played.
// It keeps its parameters (by Animator.StringToHash, CRC-32 as in Unity), and its current state: the controller's
// entry state, or the state a trigger set on it leads to.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
	public struct AnimatorStateInfo {
		internal string stateName;
		public bool IsName(string name) { return stateName != null && (name == stateName || name == "Base Layer." + stateName); }
	}

	public sealed class Animator : Behaviour {
		RuntimeAnimatorController controller;
		// A copy (Instantiate) starts afresh from its controller, as in Unity.
		[System.NonSerialized] string state;
		[System.NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[System.NonSerialized] readonly HashSet<int> triggers = new HashSet<int>();
		public float speed = 1f;

		public RuntimeAnimatorController runtimeAnimatorController {
			get { return controller; }
			set {
				controller = value;
				floats.Clear(); triggers.Clear();
				state = null;
			}
		}

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) {
			if (floats.TryGetValue(id, out float value)) return value;
			RuntimeAnimatorController definition = controller == null ? null : controller.Definition;
			if (definition != null) foreach (var p in definition.floats) if (StringToHash(p.Key) == id) return p.Value;
			return 0f;
		}

		public void SetTrigger(string name) {
			triggers.Add(StringToHash(name));
			RuntimeAnimatorController definition = controller == null ? null : controller.Definition;
			if (definition != null && definition.triggers.TryGetValue(name, out string next)) { state = next; triggers.Remove(StringToHash(name)); }
		}
		public void ResetTrigger(string name) { triggers.Remove(StringToHash(name)); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			RuntimeAnimatorController definition = controller == null ? null : controller.Definition;
			return new AnimatorStateInfo { stateName = state ?? (definition == null ? null : definition.entryState) };
		}

		public static int StringToHash(string name) {
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in Encoding.UTF8.GetBytes(name)) {
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1u) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			return unchecked((int)~crc);
		}
	}
}
