// Stand-in for a prefab, a GameObject kept as an asset (Unity engine, not available here), in a plain text form:
//   object NAME                     a GameObject; its lines follow, indented deeper
//     position X Y Z | rotation X Y Z (Euler degrees) | scale X Y Z | layer N | tag T | active false
//     component TYPE                a component of that type; its lines follow, indented deeper:
//       FIELD VALUE                 sets a field or property: numbers, true/false, enum names, "X Y [Z [W]]" for
//                                   vectors and colours, text, or @ASSET for an asset of the same bundle
//     object NAME                   a child
// The asset is outside the scene: nothing of it is found by Find, and its scripts wake only in copies
// (Instantiate), as with a prefab in Unity.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	internal static class PrefabText {
		internal static GameObject Read(string text, Func<string, Object> findAsset) {
			var holder = new GameObject("prefab holder");
			holder.SetActive(false);
			var open = new List<KeyValuePair<int, object>>(); // indentation → GameObject or Component being described
			GameObject root = null;
			foreach (string rawLine in text.Split('\n')) {
				string line = rawLine.TrimEnd('\r');
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
				int indent = line.Length - line.TrimStart().Length;
				while (open.Count > 0 && open[open.Count - 1].Key >= indent) open.RemoveAt(open.Count - 1);
				string[] words = line.Trim().Split(new[] { ' ', '\t' }, 2);
				string key = words[0], value = words.Length > 1 ? words[1].Trim() : "";
				object owner = open.Count > 0 ? open[open.Count - 1].Value : null;
				if (key == "object") {
					var go = new GameObject(value);
					go.transform.SetParent(owner is GameObject parent ? parent.transform : holder.transform, false);
					if (root == null) root = go;
					open.Add(new KeyValuePair<int, object>(indent, go));
				} else if (key == "component" && owner is GameObject host) {
					Type type = Engine.FindType(value) ?? throw new ArgumentException("Prefab: no component type " + value);
					open.Add(new KeyValuePair<int, object>(indent, host.GetComponent(type) ?? host.AddComponent(type)));
				} else if (owner is GameObject go) {
					Transform t = go.transform;
					switch (key) {
						case "position": t.localPosition = (Vector3)Parse(typeof(Vector3), value, findAsset); break;
						case "rotation": t.localRotation = Quaternion.Euler((Vector3)Parse(typeof(Vector3), value, findAsset)); break;
						case "scale": t.localScale = (Vector3)Parse(typeof(Vector3), value, findAsset); break;
						case "layer": go.layer = int.Parse(value, CultureInfo.InvariantCulture); break;
						case "tag": go.tag = value; break;
						case "active": go.SetActive(value == "true"); break;
						default: throw new ArgumentException("Prefab: unknown line " + line.Trim());
					}
				} else if (owner is Component component) {
					Set(component, key, value, findAsset);
				}
			}
			if (root == null) throw new ArgumentException("Prefab: no object");
			foreach (Transform t in root.transform.SelfAndDescendants().ToList()) GameObject.Forget(t.gameObject);
			root.transform.DetachFromParent();
			Engine.DestroyNow(holder);
			return root;
		}

		static void Set(Component component, string member, string value, Func<string, Object> findAsset) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			FieldInfo field = component.GetType().GetField(member, flags);
			if (field != null) { field.SetValue(component, Parse(field.FieldType, value, findAsset)); return; }
			PropertyInfo property = component.GetType().GetProperty(member, flags);
			if (property == null) throw new ArgumentException("Prefab: " + component.GetType().Name + " has no " + member);
			property.SetValue(component, Parse(property.PropertyType, value, findAsset), null);
		}

		static object Parse(Type type, string value, Func<string, Object> findAsset) {
			if (value.StartsWith("@")) return findAsset(value.Substring(1));
			if (type == typeof(string)) return value;
			if (type == typeof(bool)) return value == "true";
			if (type.IsEnum) return Enum.Parse(type, value);
			float[] n = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			if (type == typeof(Vector2)) return new Vector2(n[0], n[1]);
			if (type == typeof(Vector3)) return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
			if (type == typeof(Color)) return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}
}
