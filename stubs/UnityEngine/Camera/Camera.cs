// Stand-in for UnityEngine.Camera (Unity engine, not available here): nothing is rendered, but the projection
// is computed as Unity does it (perspective or orthographic, or a projection matrix set by the game; camera space
// looks down -z), so that world, viewport and screen points and rays from the screen convert for real.
// Camera.main is the first enabled camera on an active object tagged "MainCamera".
using System.Linq;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		bool customProjection;
		Matrix4x4 projection;

		public static Camera main {
			get {
				return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
					.FirstOrDefault(c => c != null && c.enabled);
			}
		}

		public int pixelWidth { get { return Mathf.RoundToInt(rect.width * Screen.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(rect.height * Screen.height); } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		public Matrix4x4 projectionMatrix {
			get {
				if (customProjection) return projection;
				if (orthographic) return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
				return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
			}
			set { projection = value; customProjection = true; }
		}
		public void ResetProjectionMatrix() { customProjection = false; }

		// World to camera space: the transform's position and rotation (not its scale), with z flipped.
		public Matrix4x4 worldToCameraMatrix {
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		// Viewport: (0,0) bottom left, (1,1) top right; z is the distance in front of the camera, in world units.
		public Vector3 WorldToViewportPoint(Vector3 position) {
			Vector3 cameraSpace = worldToCameraMatrix.MultiplyPoint3x4(position);
			Vector4 clip = projectionMatrix * new Vector4(cameraSpace.x, cameraSpace.y, cameraSpace.z, 1f);
			float w = clip.w == 0f ? 1f : clip.w;
			return new Vector3(clip.x / w * 0.5f + 0.5f, clip.y / w * 0.5f + 0.5f, -cameraSpace.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		public Vector3 ViewportToWorldPoint(Vector3 position) {
			// The line through the near and far plane points of this viewport point, cut where its depth is position.z.
			Matrix4x4 inverse = (projectionMatrix * worldToCameraMatrix).inverse;
			float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
			Vector3 near = inverse.MultiplyPoint(new Vector3(x, y, -1f)), far = inverse.MultiplyPoint(new Vector3(x, y, 1f));
			Matrix4x4 view = worldToCameraMatrix;
			float nearDepth = -view.MultiplyPoint3x4(near).z, farDepth = -view.MultiplyPoint3x4(far).z;
			float t = farDepth == nearDepth ? 0f : (position.z - nearDepth) / (farDepth - nearDepth);
			return near + (far - near) * t;
		}
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		public Vector3 ScreenToViewportPoint(Vector3 position) {
			Rect pr = pixelRect;
			return new Vector3((position.x - pr.x) / pr.width, (position.y - pr.y) / pr.height, position.z);
		}
		public Vector3 ViewportToScreenPoint(Vector3 position) {
			Rect pr = pixelRect;
			return new Vector3(pr.x + position.x * pr.width, pr.y + position.y * pr.height, position.z);
		}

		// A ray from the near plane through the point, as Unity casts them for picking.
		public Ray ViewportPointToRay(Vector3 position) {
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 further = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
			return new Ray(origin, further - origin);
		}
		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }
	}
}
