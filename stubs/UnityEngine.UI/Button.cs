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

		[SerializeField] bool m_Interactable = true;
		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public ButtonClickedEvent onClick {
			get { return m_OnClick; }
			set { m_OnClick = value; }
		}

		// A click counts only on an active, enabled button that it and every CanvasGroup above let through.
		public virtual void OnPointerClick(PointerEventData eventData) {
			if (IsActive() && IsInteractable()) m_OnClick.Invoke();
		}

		public bool IsInteractable() {
			if (!m_Interactable) return false;
			for (Transform t = transform; t != null; t = t.parent) {
				foreach (CanvasGroup group in t.gameObject.GetComponents<CanvasGroup>()) {
					if (group.enabled && !group.interactable) return false;
				}
			}
			return true;
		}
	}
}
