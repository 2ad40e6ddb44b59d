// Stand-in for UnityEngine's UI core components CanvasGroup, CanvasRenderer and Canvas (engine stand-in
// written for this project, not Unity's code). Nothing is drawn.
namespace UnityEngine {
	public class CanvasGroup : Behaviour {
		[SerializeField] float m_Alpha = 1f;
		[SerializeField] bool m_Interactable = true;

		public float alpha {
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}

		public bool interactable {
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}
	}

	public class CanvasRenderer : Component {
		float m_Alpha = 1f;

		public void SetAlpha(float alpha) {
			m_Alpha = alpha;
		}

		public float GetAlpha() {
			return m_Alpha;
		}
	}

	public class Canvas : Behaviour {
	}
}
