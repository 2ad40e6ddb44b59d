// Stand-in for UnityEngine.UI's Button (engine stand-in written for this project, not Unity's code).
// A click is the host calling OnPointerClick (as the EventSystem would) or invoking onClick.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Button : UIBehaviour, IPointerClickHandler {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent {
		}

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get { return m_OnClick; }
		}

		// A click counts only on an active, enabled button that no CanvasGroup above it blocks.
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}

		public bool IsInteractable() {
			for (Transform t = transform; t != null; t = t.parent) {
				foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>()) {
					if (group.enabled && !group.interactable) return false;
				}
			}
			return true;
		}
	}
}
