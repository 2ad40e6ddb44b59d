// Stand-in for UnityEngine.UI's Text (engine stand-in written for this project, not Unity's code).
namespace UnityEngine.UI {
	public class Text : Graphic {
		[SerializeField] string m_Text = "";

		public virtual string text {
			get { return m_Text; }
			set { m_Text = value ?? ""; }
		}
	}
}
