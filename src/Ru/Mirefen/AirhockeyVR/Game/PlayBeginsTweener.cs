/*
 * The intro before play: Show restarts a wait of Duration seconds, and OnTweenEnd fires when it
 * ends. Each tweener lives under TweenerTools.RootTweenerObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.Game
{
    /// <summary>
    /// The intro before play: Show waits Duration seconds, then raises OnTweenEnd.
    /// </summary>
    public class PlayBeginsTweener : MonoBehaviour
    {
        public float Duration = 3f;
        public UnityEvent OnTweenEnd = new UnityEvent();

        public static PlayBeginsTweener CreateTweener()
        {
            GameObject go = new GameObject("PlayBeginsTweener", typeof(PlayBeginsTweener));
            go.transform.parent = Ru.Mirefen.AirhockeyVR.UI.TweenerTools.RootTweenerObject.transform;
            return go.GetComponent<PlayBeginsTweener>();
        }

        public void Show()
        {
            // Stopping by name first restarts the wait: two Show calls within Duration give one
            // OnTweenEnd, Duration after the later call.
            StopCoroutine("ShowRoutine");
            StartCoroutine("ShowRoutine");
        }

        private IEnumerator ShowRoutine()
        {
            // WaitForSeconds runs on scaled time, so changing Time.timeScale stretches or shortens
            // the intro.
            yield return new WaitForSeconds(Duration);
            OnTweenEnd.Invoke();
        }
    }
}
