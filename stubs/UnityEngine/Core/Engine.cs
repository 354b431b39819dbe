// Stand-in for the Unity player's frame loop (Unity engine, not available here): scenes registered by the
// Player, Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy messages, Invoke timers, deferred
// Destroy at the end of a frame, LoadLevel on the next frame. An exception in a message is logged and the loop goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
		static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static string pendingScene;
		public static string currentScene = "";
		public static bool quitRequested;

		static readonly Dictionary<string, Func<bool>> tweens = new Dictionary<string, Func<bool>>();

		// An engine-side animation (a UI fade): the first step runs now, then one a frame until it returns false.
		// A new tween of the same kind on the same object replaces the running one.
		internal static void StartTween(Object owner, string kind, Func<bool> step) {
			string key = owner.GetInstanceID() + kind;
			tweens.Remove(key);
			if (step()) tweens[key] = step;
		}
		static void RunTweens() {
			foreach (var pair in tweens.ToList()) if (!pair.Value()) tweens.Remove(pair.Key);
		}

		class Timer { public MonoBehaviour owner; public string method; public float due, repeat; }

		// The Player registers each scene's builder: it creates the objects that the scene holds.
		public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }
		public static void RequestScene(string name) {
			if (!sceneBuilders.ContainsKey(name)) throw new ArgumentException("the Player has no scene " + name);
			pendingScene = name;
		}

		// The Player loads its first scene at once; the game's LoadLevel takes effect on the next frame.
		public static void LoadScene(string name) { RequestScene(name); LoadPendingScene(); }

		static void LoadPendingScene() {
			string name = pendingScene;
			pendingScene = null;
			foreach (GameObject go in Roots()) // the roots first: destroying one destroys its children
				if (!go.dontDestroyOnLoad) DestroyNow(go);
			timers.RemoveAll(t => !t.owner);
			currentScene = name;
			sceneBuilders[name]();
		}

		public static void Frame() {
			if (pendingScene != null) LoadPendingScene();
			Time.BeginFrame();
			var starting = toStart.ToList();
			toStart.Clear();
			foreach (MonoBehaviour b in starting) {
				if (b && b.isActiveAndEnabled && !b.started) { b.started = true; SendMessage(b, "Start"); }
				else if (b && !b.started) toStart.Add(b);
			}
			var behaviours = ActiveScripts().Where(b => b.started).ToList();
			foreach (MonoBehaviour b in behaviours) if (b && b.isActiveAndEnabled) SendMessage(b, "Update");
			RunTimers();
			RunTweens();
			foreach (MonoBehaviour b in behaviours) if (b && b.isActiveAndEnabled) SendMessage(b, "LateUpdate");
			EndFrame();
			Input.EndFrame();
		}

		// The scene's root objects, active or not, in creation order (the Player prints them).
		public static GameObject[] Roots() { return GameObject.AllAlive().Where(g => g.transform.parent == null).ToArray(); }

		static IEnumerable<MonoBehaviour> ActiveScripts() {
			return GameObject.AllAlive().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToList());
		}

		static void RunTimers() {
			foreach (Timer t in timers.ToList()) {
				if (!timers.Contains(t) || t.due > Time.time + 1e-4f) continue;
				if (!t.owner) { timers.Remove(t); continue; }
				if (t.repeat >= 0f) t.due += Mathf.Max(t.repeat, Time.deltaTime); else timers.Remove(t);
				if (t.owner.isActiveAndEnabled || t.repeat < 0f) SendMessage(t.owner, t.method);
			}
		}

		static void EndFrame() {
			foreach (var pair in toDestroy.ToList()) {
				if (pair.Value > Time.time + 1e-4f) continue;
				toDestroy.Remove(pair);
				if (pair.Key) DestroyNow(pair.Key);
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay) {
			toDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}
		internal static void DestroyNow(Object obj) {
			if (!obj) return;
			obj.OnEngineDestroy();
		}

		// A GameObject became active in the hierarchy: Awake (once) and OnEnable for its active subtree.
		internal static void Activated(GameObject go) {
			foreach (Transform t in go.transform.SelfAndDescendants().ToList()) {
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components.ToList()) Added(c);
			}
		}
		// A component on an active GameObject: Awake once, then OnEnable, then Start before its first Update.
		internal static void Added(Component c) {
			var mb = c as MonoBehaviour;
			if (mb == null || !mb) return;
			if (!mb.awoken) { mb.awoken = true; SendMessage(mb, "Awake"); }
			if (!mb || !mb.enabled || !mb.gameObject.activeInHierarchy) return;
			SendMessage(mb, "OnEnable");
			if (!mb.started && !toStart.Contains(mb)) toStart.Add(mb);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) {
			timers.Add(new Timer { owner = owner, method = method, due = Time.time + delay, repeat = repeat });
		}

		// Calls a message method (public or not, without arguments) if the component's class declares one.
		public static void SendMessage(Component target, string methodName) {
			Type type = target.GetType();
			string key = type.FullName + "::" + methodName;
			if (!methodCache.TryGetValue(key, out MethodInfo method)) {
				for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methodCache[key] = method;
			}
			if (method == null) return;
			try { method.Invoke(target, null); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static Type FindType(string name) {
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}
	}
}
