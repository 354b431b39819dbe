// Stand-in for UnityEngine.Physics, RaycastHit and LayerMask (Unity engine, not available here): ray casts and
// sphere casts against the enabled colliders of active objects in the chosen layers, computed for real on the
// colliders' faces. As in Unity, a face is hit only from its outer side, and a cast that starts inside or
// touching a collider does not report it. The nearest hit wins.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask {
		int mask;
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
	}

	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Nearest(new Ray(origin, direction), 0f, maxDistance, layerMask, out hitInfo);
		}
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			return Nearest(new Ray(origin, direction), radius, maxDistance, layerMask, out hitInfo);
		}

		static bool Nearest(Ray ray, float radius, float maxDistance, int layerMask, out RaycastHit hitInfo) {
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider c in Object.FindObjectsOfType(typeof(Collider))) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (Cast(c, ray, radius, found ? hitInfo.distance : maxDistance, out RaycastHit hit)) { hitInfo = hit; found = true; }
			}
			return found;
		}

		// A sphere of the radius (0 for a ray) moving along the ray: the first touch of the collider's faces within maxDistance.
		internal static bool Cast(Collider collider, Ray ray, float radius, float maxDistance, out RaycastHit hitInfo) {
			hitInfo = default(RaycastHit);
			var corners = new List<Vector3>();
			collider.CollectWorldTriangles(corners);
			Vector3 o = ray.origin, d = ray.direction;
			float best = maxDistance;
			bool found = false;
			for (int i = 0; i + 2 < corners.Count; i += 3) {
				Vector3 a = corners[i], b = corners[i + 1], c = corners[i + 2];
				Vector3 n = Vector3.Cross(b - a, c - a);
				if (n.sqrMagnitude < 1e-20f) continue;
				n = n.normalized;
				float denom = Vector3.Dot(d, n);
				if (denom < 0f) {
					float distance = (Vector3.Dot(o - a, n) - radius) / -denom;
					Vector3 contact = o + d * distance - n * radius;
					if (distance > 0f && distance <= best && Inside(contact, a, b, c, n)) {
						best = distance; found = true;
						hitInfo = new RaycastHit { point = contact, normal = n, distance = distance, collider = collider };
					}
				}
				if (radius <= 0f) continue;
				foreach (var edge in new[] { new[] { a, b }, new[] { b, c }, new[] { c, a } }) {
					if (EdgeCast(o, d, radius, edge[0], edge[1], out float distance, out Vector3 contact) && distance <= best) {
						best = distance; found = true;
						hitInfo = new RaycastHit { point = contact, normal = (o + d * distance - contact).normalized, distance = distance, collider = collider };
					}
				}
				foreach (Vector3 p in new[] { a, b, c }) {
					if (PointCast(o, d, radius, p, out float distance) && distance <= best) {
						best = distance; found = true;
						hitInfo = new RaycastHit { point = p, normal = (o + d * distance - p).normalized, distance = distance, collider = collider };
					}
				}
			}
			return found;
		}

		static bool Inside(Vector3 p, Vector3 a, Vector3 b, Vector3 c, Vector3 n) {
			const float eps = -1e-5f;
			return Vector3.Dot(Vector3.Cross(b - a, p - a), n) >= eps * (b - a).magnitude
				&& Vector3.Dot(Vector3.Cross(c - b, p - b), n) >= eps * (c - b).magnitude
				&& Vector3.Dot(Vector3.Cross(a - c, p - c), n) >= eps * (a - c).magnitude;
		}

		// The moving sphere's centre reaching the cylinder of the radius around the segment a-b.
		static bool EdgeCast(Vector3 o, Vector3 d, float r, Vector3 a, Vector3 b, out float distance, out Vector3 contact) {
			distance = 0f; contact = Vector3.zero;
			Vector3 e = b - a, m = o - a;
			float dd = Vector3.Dot(e, e), md = Vector3.Dot(m, e), nd = Vector3.Dot(d, e);
			float qa = dd * Vector3.Dot(d, d) - nd * nd;
			if (dd < 1e-12f || Math.Abs(qa) < 1e-12f) return false;
			float qb = dd * Vector3.Dot(m, d) - nd * md, qc = dd * (Vector3.Dot(m, m) - r * r) - md * md;
			if (qc <= 0f) return false;
			float disc = qb * qb - qa * qc;
			if (disc < 0f) return false;
			distance = (-qb - (float)Math.Sqrt(disc)) / qa;
			float s = (md + distance * nd) / dd;
			if (distance <= 0f || s < 0f || s > 1f) return false;
			contact = a + e * s;
			return true;
		}

		// The moving sphere's surface reaching the point p.
		static bool PointCast(Vector3 o, Vector3 d, float r, Vector3 p, out float distance) {
			distance = 0f;
			Vector3 m = o - p;
			float b = Vector3.Dot(m, d), c = Vector3.Dot(m, m) - r * r;
			if (c <= 0f) return false;
			float disc = b * b - c;
			if (disc < 0f) return false;
			distance = -b - (float)Math.Sqrt(disc);
			return distance > 0f;
		}
	}
}
