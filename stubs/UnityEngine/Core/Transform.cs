// Stand-in for UnityEngine.Transform (Unity engine, not available here): the hierarchy, sibling order,
// local and world position/rotation/scale and the conversions between them, computed for real.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		internal Vector3 localPositionValue = Vector3.zero;
		public virtual Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentTransform != null) t = t.parentTransform; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) {
			if (index < 0 || index >= children.Count) throw new UnityException(name + " has no child " + index);
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
		internal IEnumerable<Transform> Children() { return children; }
		internal IEnumerable<Transform> SelfAndDescendants() {
			yield return this;
			foreach (Transform c in children.ToList()) foreach (Transform d in c.SelfAndDescendants()) yield return d;
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent == parentTransform) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			var before = wasActive ? gameObject.ActiveBehavioursInTree() : null;
			DetachFromParent();
			if (newParent != null) { parentTransform = newParent; newParent.children.Add(this); }
			if (worldPositionStays) {
				localPosition = newParent == null ? pos : newParent.InverseTransformPoint(pos);
				localRotation = newParent == null ? rot : Quaternion.Inverse(newParent.rotation) * rot;
				Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			OnParentChanged();
			bool isActive = gameObject.activeInHierarchy;
			if (!wasActive && isActive) Engine.Activated(gameObject);
			else if (wasActive && !isActive) foreach (Behaviour b in before) Engine.SendMessage(b, "OnDisable");
		}
		static float Div(float a, float b) { return b == 0f ? a : a / b; }
		internal virtual void OnParentChanged() { }
		internal void DetachFromParent() {
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = null;
		}

		/// <summary>
		/// A transform with no parent gives 0 here, and SetSiblingIndex below leaves it where it
		/// is. Unity instead orders root objects among the scene's roots.
		/// </summary>
		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
		public void SetSiblingIndex(int index) {
			if (parentTransform == null) return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		// Find: a direct child by name, or a path "a/b" of names below this transform.
		public Transform Find(string path) {
			Transform current = this;
			foreach (string part in path.Split('/')) {
				current = current.children.FirstOrDefault(c => c.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Matrix4x4 localToWorldMatrix {
			get {
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform == null ? local : parentTransform.localToWorldMatrix * local;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = Quaternion.Normalize(parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value); }
		}
		/// <summary>
		/// Scales are multiplied axis by axis, so a rotated parent's scale is never turned onto the
		/// child's axes. Unity derives lossyScale from the world matrix instead.
		/// </summary>
		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Makes this GameObject's Transform a RectTransform, as adding a RectTransform (or a UI component) does.
		internal void BecomeRect() {
			var rect = new RectTransform();
			rect.Attach(gameObject);
			rect.parentTransform = parentTransform;
			rect.localPosition = localPosition; rect.localRotation = localRotation; rect.localScale = localScale;
			if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
			rect.children = children;
			foreach (Transform c in children) c.parentTransform = rect;
			gameObject.Replace(this, rect);
			destroyed = true;
		}
	}

	public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
