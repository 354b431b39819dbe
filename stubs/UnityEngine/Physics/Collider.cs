// Stand-in for UnityEngine.Collider (Unity engine, not available here): what a typed hover needs, that the
// object can be hit by the mouse (OnMouseEnter/Exit go to objects with a collider).
namespace UnityEngine {
	public partial class Collider : Component {
		public bool enabled = true;
	}
}
