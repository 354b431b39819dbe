// Stand-in for UnityEngine.GameObject (Unity engine, not available here): components, tags, layers,
// active state with Awake/OnEnable/OnDisable as in Unity, lookups by name and tag, hierarchy copies.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public sealed class GameObject : Object {
		static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool dontDestroyOnLoad;
		bool activeSelfFlag = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag is
		/// not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any int is stored here, unlike Unity, which logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] componentTypes) {
			this.name = name;
			AddComponent(typeof(Transform));
			all.Add(this);
			foreach (Type t in componentTypes) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy {
			get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal static List<GameObject> AllAlive() { return all.Where(g => g).ToList(); }
		internal static void Forget(GameObject go) { all.Remove(go); }

		public void SetActive(bool value) {
			if (value == activeSelfFlag) return;
			bool wasActive = activeInHierarchy;
			var before = wasActive ? ActiveBehavioursInTree() : null;
			activeSelfFlag = value;
			if (!wasActive && activeInHierarchy) Engine.Activated(this);
			else if (wasActive && !activeInHierarchy) foreach (Behaviour b in before) Engine.SendMessage(b, "OnDisable");
		}
		internal void ActivateCloned() { if (activeInHierarchy) Engine.Activated(this); }
		internal List<Behaviour> ActiveBehavioursInTree() {
			var list = new List<Behaviour>();
			foreach (Transform t in transform.SelfAndDescendants())
				if (t.gameObject.activeInHierarchy) list.AddRange(t.gameObject.components.OfType<Behaviour>().Where(b => b.enabled));
			return list;
		}

		public Component AddComponent(Type type) {
			if (type == typeof(RectTransform) && components.Count > 0 && !(components[0] is RectTransform)) {
				transform.BecomeRect();
				return components[0];
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.type) == null) AddComponent(r.type);
			var component = (Component)Activator.CreateInstance(type, true);
			component.Attach(this);
			components.Add(component);
			if (components.Count > 1 && activeInHierarchy) Engine.Added(component);
			return component;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		internal void Replace(Component old, Component now) { components[components.IndexOf(old)] = now; }
		internal void Remove(Component c) { components.Remove(c); }

		public Component GetComponent(Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

		// Find: an active object by name, or by a path "a/b/c" from a root.
		public static GameObject Find(string name) {
			if (name.Contains("/")) {
				string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
				foreach (GameObject root in AllAlive().Where(g => g.transform.parent == null && g.name == parts[0])) {
					Transform found = root.transform.Find(parts[1]);
					if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
				}
				return null;
			}
			return AllAlive().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return AllAlive().Where(g => g.tag == tag && g.activeInHierarchy).ToArray(); }

		internal override void OnEngineDestroy() {
			Transform ownTransform = transform;
			foreach (Transform child in ownTransform.Children().ToArray()) Engine.DestroyNow(child.gameObject);
			foreach (Component c in components.Skip(1).ToArray()) if (!c.destroyed) c.OnEngineDestroy();
			ownTransform.OnEngineDestroy();
			ownTransform.DetachFromParent();
			base.OnEngineDestroy();
			Forget(this);
		}

		internal GameObject CloneHierarchy(Dictionary<Object, Object> map) {
			var copy = new GameObject(name);
			copy.activeSelfFlag = activeSelfFlag;
			copy.tag = tag;
			copy.layer = layer;
			map[this] = copy;
			if (transform is RectTransform) copy.transform.BecomeRect();
			map[transform] = copy.transform;
			foreach (Component c in components.Skip(1)) {
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.Attach(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.Children()) {
				GameObject childCopy = child.gameObject.CloneHierarchy(map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}
	}
}
