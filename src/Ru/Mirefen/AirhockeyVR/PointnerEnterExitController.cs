/*
 * Tracks whether the pointer is over this object or over any listed relative, and raises OnEnter
 * or OnExit only when that combined state flips. Its own pointer events and the relatives'
 * OnEnter/OnExit, subscribed in Start, all go through CheckIfEnteredStateChange. That method
 * compares the state against the last one reported, which starts as false.
 */
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Ru.Mirefen.AirhockeyVR
{
    using UnityEngine;

    public class PointnerEnterExitController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent OnEnter;
        public UnityEvent OnExit;

        public PointnerEnterExitController[] RelativeControllers;
        private bool isEntered;
        private bool cachedEnteredState;
        public bool IsEntered
        {
            get
            {
                // Reads each relative's own isEntered field, not its IsEntered, so a relative's
                // relatives never count. The array must not be null, and an empty array means only
                // this object's state counts.
                return isEntered || RelativeControllers.ToList().Any(x => x.isEntered);
            }
            private set
            {
                isEntered = value;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isEntered = true;
            CheckIfEnteredStateChange();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isEntered = false;
            CheckIfEnteredStateChange();
        }

        private void Start()
        {
            RelativeControllers.ToList().ForEach(controller =>
            {
                controller.OnEnter.AddListener(OnRelativeControllerEnter);
                controller.OnExit.AddListener(OnRelativeControllerExit);
            });
        }

        private void OnRelativeControllerEnter()
        {
            CheckIfEnteredStateChange();
        }

        private void OnRelativeControllerExit()
        {
            CheckIfEnteredStateChange();
        }

        private void CheckIfEnteredStateChange()
        {
            bool newEnteredState = this.IsEntered;
            // The cache is updated before the event is invoked. Listeners that recheck from inside
            // the event, such as two controllers listing each other, then see no change and stop.
            if (cachedEnteredState != newEnteredState)
            {
                cachedEnteredState = newEnteredState;
                if (newEnteredState)
                {
                    OnEnter.Invoke();
                }
                else
                {
                    OnExit.Invoke();
                }
            }
        }


        private void OnDisable()
        {
            // Disabling counts as leaving, so OnExit fires unless a relative still holds the
            // pointer.
            isEntered = false;
            CheckIfEnteredStateChange();
        }
    }
}
