// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (Unity engine, not available here):
// a component made with `new` has no GameObject and compares `== null`; Invoke timers run in the frame loop.
using System;

namespace UnityEngine {
	public class Component : Object {
		GameObject owner;

		internal void Attach(GameObject go) { owner = go; }
		internal override bool IsAlive() { return !destroyed && owner != null; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }

		internal override void OnEngineDestroy() {
			if (destroyed) return;
			if (this is Behaviour b && b.enabled && owner != null && owner.activeInHierarchy) Engine.SendMessage(this, "OnDisable");
			Engine.SendMessage(this, "OnDestroy");
			base.OnEngineDestroy();
			owner?.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool enabledFlag = true;
		public bool enabled {
			get { return enabledFlag; }
			set {
				if (value == enabledFlag) return;
				enabledFlag = value;
				if (this is MonoBehaviour && gameObject != null && gameObject.activeInHierarchy) {
					if (value) Engine.Added(this); else Engine.SendMessage(this, "OnDisable");
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
	}
}
