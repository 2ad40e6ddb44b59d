// Stand-in for the UI Extensions package's UILineRenderer (stand-in written for this project, not the
// package's code). It keeps the points of the line; nothing is drawn.
namespace UnityEngine.UI.Extensions {
	public class UILineRenderer : Graphic {
		[SerializeField] Vector2[] m_points = new Vector2[0];

		public Vector2[] Points {
			get { return m_points; }
			set {
				if (m_points == value) return;
				m_points = value;
				SetAllDirty();
			}
		}
	}
}
