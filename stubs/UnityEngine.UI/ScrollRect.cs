// Stand-in for UnityEngine.UI's ScrollRect (engine stand-in written for this project, not Unity's code).
// There is no layout here: the vertical scroll position is kept as the normalized value itself
// (0 = bottom, 1 = top).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class ScrollRect : UIBehaviour {
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> {
		}

		float m_VerticalNormalizedPosition = 1f;

		public float verticalNormalizedPosition {
			get { return m_VerticalNormalizedPosition; }
			set { m_VerticalNormalizedPosition = value; }
		}
	}
}
