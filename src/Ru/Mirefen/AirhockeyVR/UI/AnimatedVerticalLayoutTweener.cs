/*
 * Runs the staggered open and close animations for one AnimatedVerticalLayout. Opening activates
 * the target and fades in items from OpenedIndex+1 onward, waiting Speed seconds between items.
 * Closing fades out from OpenedIndex back to 0, then deactivates the target. Starting either
 * routine stops the other. Both resume from the shared OpenedIndex, so a reversed animation
 * continues from the item where the last one stopped.
 */
using UnityEngine;
using Ru.Mirefen.AirhockeyVR;
using System.Collections;

namespace Ru.Mirefen.AirhockeyVR.UI {
    public class AnimatedVerticalLayoutTweener : MonoBehaviour
    {

        public AnimatedVerticalLayout Target;

        public static AnimatedVerticalLayoutTweener CreateTweener(AnimatedVerticalLayout animatedVerticalLayout)
        {
            GameObject go = new GameObject("AnimatedVerticalLayoutTweener", typeof(AnimatedVerticalLayoutTweener));
            go.transform.parent = Ru.Mirefen.AirhockeyVR.UI.TweenerTools.RootTweenerObject.transform;

            var tweener = go.GetComponent<AnimatedVerticalLayoutTweener>();
            tweener.Target = animatedVerticalLayout;
            return tweener;
        }

        public void StartOpenRoutine()
        {
            // StopCoroutine with a string only stops coroutines started with the same string, so
            // both routines are started and stopped by name.
            StopCoroutine("CloseRoutine");
            StartCoroutine("OpenRoutine");
        }

        public void StartCloseRoutine()
        {
            StopCoroutine("OpenRoutine");
            StartCoroutine("CloseRoutine");
        }

        IEnumerator OpenRoutine()
        {
            Target.gameObject.SetActive(true);

            // Example: with 3 items and OpenedIndex -1, items 0, 1 and 2 fade in Speed seconds
            // apart, leaving OpenedIndex at 2.
            while (Target.OpenedIndex < Target.LayoutChildrens.Count - 1)
            {
                Target.OpenedIndex++;
                Target.LayoutChildrens[Target.OpenedIndex].FadeIn();
                yield return new WaitForSeconds(Target.Speed);
            }
        }

        IEnumerator CloseRoutine()
        {
            while (Target.OpenedIndex >= 0)
            {
                // The item is faded out before the index drops, so item OpenedIndex is always the
                // last visible one.
                Target.LayoutChildrens[Target.OpenedIndex].FadeOut();
                Target.OpenedIndex--;
                yield return new WaitForSeconds(Target.Speed);
            }

            // Reached only when the loop completes; if an open interrupts the close, the target
            // stays active.
            Target.gameObject.SetActive(false);
        }
    }
}
