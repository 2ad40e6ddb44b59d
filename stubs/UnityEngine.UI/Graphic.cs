// Stand-in for UnityEngine.UI's Graphic (engine stand-in written for this project, not Unity's code).
// Nothing is drawn; a Graphic holds its colour and always has a CanvasRenderer beside it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour {
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color {
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual void SetAllDirty() {
		}
	}
}
