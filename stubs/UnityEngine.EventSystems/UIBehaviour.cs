// Stand-in for UnityEngine.EventSystems.UIBehaviour (engine stand-in written for this project, not Unity's code).
namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
		protected virtual void Awake() {
		}

		public virtual bool IsActive() {
			return enabled && gameObject.activeInHierarchy;
		}
	}
}
