// Stand-in for UnityEngine.UI's VerticalLayoutGroup (engine stand-in written for this project, not
// Unity's code). It only marks the object that holds a vertical list; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class VerticalLayoutGroup : UIBehaviour {
	}
}
