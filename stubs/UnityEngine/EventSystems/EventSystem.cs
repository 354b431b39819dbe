// Stand-in for UnityEngine.EventSystems (Unity engine, not available here): the pointer enter/exit interfaces
// and event data; the Player sends the events when a typed hover moves the pointer onto an object.
namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }

	public class EventSystem : UIBehaviour {
		public static EventSystem current;
		/// <summary>
		/// Disabling does not unset current here, unlike Unity.
		/// </summary>
		void OnEnable() { current = this; }
	}

	public class BaseEventData { public BaseEventData(EventSystem eventSystem) { } }
	public class PointerEventData : BaseEventData { public PointerEventData(EventSystem eventSystem) : base(eventSystem) { } }

	public interface IEventSystemHandler { }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
}
