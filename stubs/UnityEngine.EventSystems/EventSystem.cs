// Stand-in for UnityEngine.EventSystems' EventSystem, event data and pointer handler interfaces (engine
// stand-in written for this project, not Unity's code). The host calls the handlers directly, as the
// EventSystem would when the pointer enters, leaves or clicks an object.
namespace UnityEngine.EventSystems {
	public class EventSystem : UIBehaviour {
	}

	public interface IEventSystemHandler {
	}

	public interface IPointerEnterHandler : IEventSystemHandler {
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler {
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler {
		void OnPointerClick(PointerEventData eventData);
	}

	public class PointerEventData {
		public PointerEventData(EventSystem eventSystem) {
		}
	}
}
