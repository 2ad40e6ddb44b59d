/*
 * A UI Graphic that gets pointer enter and exit from the event system. It logs the object's name
 * and passes each event on to a UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    public class UIZone : Graphic, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent OnEnter;
        public UnityEvent OnExit;

        public void OnPointerEnter(PointerEventData eventData)
        {
            Debug.Log("OnPointerEnter " + this.gameObject.name);
            OnEnter.Invoke();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            Debug.Log("OnPointerExit " + this.gameObject.name);
            OnExit.Invoke();
        }

        protected override void Awake()
        {
            base.Awake();
            // Sets the renderer alpha to 1 after base.Awake. The CanvasRenderer is there because
            // Graphic requires one.
            GetComponent<CanvasRenderer>().SetAlpha(1.0f);
        }
    }
}
