/*
 * A yes/no/cancel dialog. Every answer hides it first and then raises its event with the dialog
 * itself, so one handler can serve several dialogs. Show and Hide also report the new visibility.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// A yes/no dialog: an answer hides it and is passed on with the dialog itself.
    /// </summary>
    public class MenuDialog : MonoBehaviour
    {
        [System.Serializable]
        public class DialogEvent : UnityEvent<MenuDialog>
        {
        }

        public DialogEvent OnYes;
        public DialogEvent OnNo;
        public DialogEvent OnCancel;
        public UnityEventHelpers.BoolEvent OnVisibilityChange;

        public void Show()
        {
            gameObject.SetActive(true);
            // The object is active before listeners hear true.
            OnVisibilityChange.Invoke(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            OnVisibilityChange.Invoke(false);
        }

        public void YesClick()
        {
            // Hidden before the event, so a listener that shows this dialog again leaves it
            // visible.
            Hide();
            OnYes.Invoke(this);
        }

        public void NoClick()
        {
            Hide();
            OnNo.Invoke(this);
        }

        public void CancelClick()
        {
            Hide();
            OnCancel.Invoke(this);
        }
    }
}
