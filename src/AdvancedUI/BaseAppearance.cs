/*
 * Base Unity component that turns enable and disable events into delayed Appearance or
 * Disappearance calls for subclasses to override; while isProcessing is set, it re-activates the
 * GameObject instead.
 */
using UnityEngine;

namespace AdvancedUI {
	public class BaseAppearance : MonoBehaviour {
		
		#region Protected variables

		protected bool isProcessing;
		/// <summary>
		/// When set, enabling or disabling changes state without starting either transition.
		/// </summary>
		protected bool lockFlag;

		#endregion

		#region Private flags

		/// <summary>
		/// Lets the first OnEnable pass without triggering an appearance.
		/// </summary>
		private bool isStarting = true;

		#endregion

		#region Protected and Virtual functions
		
		protected virtual void Appearance()	{
			this.isProcessing = true;
		}
	
		protected virtual void Disappearance() {
			this.isProcessing = true;
		}
		
		protected virtual void OnEnable() {

			if (this.isStarting) {
				this.isStarting = false;
				return;
			}

			// The Invoke delays run these calls shortly after the enable event rather than inside
			// it.
			if (this.isProcessing)
				this.Invoke ("Activate", 0.001f);
			else if (!this.lockFlag) // Make a transition if we don't force a state change
				this.Invoke ("Appearance", 0.01f);
		}

		protected virtual void OnDisable() {

			if (this.isProcessing)
				this.Invoke ("Activate", 0.001f);
			else if (!this.lockFlag) // Make a transition if we don't force a state change
				this.Invoke ("Disappearance", 0.01f);
		}
		
		protected virtual void Start() {
		}
		
		protected virtual void Update() {
		}
		
		#endregion

		#region Public functions and Virtual functions
		
		protected virtual void Awake() {
		}

		#endregion

		// Re-activates the GameObject
		private void Activate() {
			this.gameObject.SetActive (true);
		}
	}
}
