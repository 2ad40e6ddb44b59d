/*
 * Implements IEnterState with two UnityEvents and a flag. Setting IsEntered raises OnEnter or
 * OnExit only when the value changes. OnListButtonEnter and OnListButtonExit are the entry points
 * that set it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    public class IEnterStateImpl : MonoBehaviour, IEnterState
    {

        public UnityEvent OnEnter;
        public UnityEvent OnExit;
        private bool isEntered;

        #region IEnterState implementation

        /// <summary>
        /// Exposes the serialized OnEnter field, so listeners wired in the inspector are the ones
        /// invoked.
        /// </summary>
        public UnityEvent OnEnterEvent
        {
            get { return OnEnter; }
            set { OnEnter = value; }
        }

        public UnityEvent OnExitEvent
        {
            get { return OnExit; }
            set { OnExit = value; }
        }

        public bool IsEntered
        {
            get { return isEntered; }
            set
            {
                // Unchanged values are ignored, so two enters in a row raise OnEnter only once.
                if (isEntered != value)
                {
                    isEntered = value;
                    if (isEntered)
                        OnEnterEvent.Invoke();
                    else
                        OnExitEvent.Invoke();
                }
            }
        }

        #endregion

        public void OnListButtonEnter()
        {
            IsEntered = true;
        }

        public void OnListButtonExit()
        {
            IsEntered = false;
        }

        /// <summary>
        /// Raises exit on disable and clears isEntered, so a later enter raises OnEnter again.
        /// </summary>
        private void OnDisable()
        {
            isEntered = false;
            // Unlike the setter, this raises OnExit even when isEntered was already false.
            OnExitEvent.Invoke();
        }
    }
}
