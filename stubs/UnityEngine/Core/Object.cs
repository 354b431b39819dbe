// Stand-in for UnityEngine.Object (Unity engine, not available here): identity, lifetime as in Unity
// (Destroy takes effect at the end of the frame; a destroyed object, and a Component made with `new`,
// compare `== null`), Instantiate as a deep copy named "… (Clone)", DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		static int nextInstanceID = 1;
		int instanceID = nextInstanceID++;
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Whether the engine side of this object exists: destroyed objects and components made with `new` are "null".
		internal virtual bool IsAlive() { return !destroyed; }

		public int GetInstanceID() { return instanceID; }
		public override int GetHashCode() { return instanceID; }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && !IsAlive()); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || !a.IsAlive();
			bool bNull = ReferenceEquals(b, null) || !b.IsAlive();
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.IsAlive(); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!obj) return;
			Engine.ScheduleDestroy(obj, t);
		}

		internal virtual void OnEngineDestroy() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in GameObject.AllAlive()) {
				if (!go.activeInHierarchy) continue;
				if (type == typeof(GameObject)) { found.Add(go); continue; }
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && c) found.Add(c);
			}
			// as in Unity, the array is of the type asked for (UnityScript code casts it to GameObject[] and the like)
			if (!typeof(Object).IsAssignableFrom(type)) return found.ToArray();
			var typed = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(typed);
			return typed;
		}

		// Instantiate: a deep copy of a GameObject's hierarchy (references inside it pointing at the copies),
		// or a copy of an asset such as a Mesh or a Material.
		public static Object Instantiate(Object original) { return Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation) {
			if (!original) throw new ArgumentException("Instantiate was given no object");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) {
				Object copy = original.CloneAsset();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject cloneRoot = source.CloneHierarchy(map);
			cloneRoot.name = source.name + "(Clone)";
			foreach (var pair in map) if (pair.Value is Component c) CopyFields(pair.Key, c, map);
			Transform t = cloneRoot.transform;
			if (parent != null) t.SetParent(parent, worldSpace);
			if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
			cloneRoot.ActivateCloned();
			return original is GameObject ? (Object)cloneRoot : map[original];
		}

		protected internal virtual Object CloneAsset() { return ((Object)MemberwiseClone()).Reissued(); }
		internal Object Reissued() { instanceID = nextInstanceID++; destroyed = false; return this; }

		// Copies the fields of a component into its clone, as Unity's serialization does for scripts
		// (public and [SerializeField] fields) and for the engine's own components (their whole state).
		static void CopyFields(Object from, Component to, Dictionary<Object, Object> map) {
			bool script = to is MonoBehaviour;
			for (Type type = from.GetType(); type != typeof(Component) && type != null; type = type.BaseType) {
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (script && !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null || depth > 8) return value;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : value;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
			if (value is System.Array array) {
				var copy = System.Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate) && !(value is ICollection) && type.GetConstructor(Type.EmptyTypes) != null) {
				object copy = Activator.CreateInstance(type);
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
					f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
				return copy;
			}
			return value;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}
}
