// Stand-in for UnityEngine.UI's Image (engine stand-in written for this project, not Unity's code).
namespace UnityEngine.UI {
	public class Image : Graphic {
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite {
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}
	}
}
