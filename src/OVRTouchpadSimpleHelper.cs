/*
 * Passes touchpad gestures and the Escape key on to UnityEvents wired in the inspector. Start
 * creates the touchpad and subscribes EventCallback. Update calls OVRTouchpad.Update each frame
 * and then checks Escape. OnDestroy unsubscribes, so the static TouchHandler keeps no reference to
 * a destroyed object.
 */
using UnityEngine.Events;

public class OVRTouchpadSimpleHelper : UnityEngine.MonoBehaviour
{
    public UnityEvent OnSingleTap;
    public UnityEvent OnLeft;
    public UnityEvent OnRight;
    public UnityEvent OnUp;
    public UnityEvent OnDown;
    public BackButtonEvent OnBackButton;

    [System.Serializable]
    public class BackButtonEvent : UnityEvent<BackButtonEventData>
    {
    }

    public class BackButtonEventData
    {
        public bool IsUsed;
    }

    /// <summary>
    /// Lets other code raise the back-button event the same way an Escape release does, with new
    /// event data each time.
    /// </summary>
    public void ProvokeTapOnBack()
    {
        OnBackButton.Invoke(new BackButtonEventData());
    }

    private void Start()
    {
        OVRTouchpad.Create();
        OVRTouchpad.TouchHandler += EventCallback;
    }

    private void OnDestroy()
    {
        OVRTouchpad.TouchHandler -= EventCallback;
    }


    private void Update()
    {
        OVRTouchpad.Update();
        if (UnityEngine.Input.GetKeyUp(UnityEngine.KeyCode.Escape))
        {
            OnBackButton.Invoke(new BackButtonEventData());
        }
    }

    private void EventCallback(object sender, System.EventArgs args)
    {
        // The cast assumes the touchpad raises only TouchArgs. A TouchType value without a case
        // does nothing.
        OVRTouchpad.TouchArgs touchArgs = (OVRTouchpad.TouchArgs)args;
        switch (touchArgs.TouchType)
        {
            case OVRTouchpad.TouchEvent.SingleTap:
                OnSingleTap.Invoke();
                break;
            case OVRTouchpad.TouchEvent.Left:
                OnLeft.Invoke();
                break;
            case OVRTouchpad.TouchEvent.Right:
                OnRight.Invoke();
                break;
            case OVRTouchpad.TouchEvent.Up:
                OnUp.Invoke();
                break;
            case OVRTouchpad.TouchEvent.Down:
                OnDown.Invoke();
                break;
        }
    }

}
