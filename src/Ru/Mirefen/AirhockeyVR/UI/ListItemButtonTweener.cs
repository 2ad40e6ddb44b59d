/*
 * Animates a ListItemButton's alpha with a three-state machine driven by ThirtyFPSTween's tick.
 * StartFadeIn and StartFadeOut only switch the state. Each tick moves Target.Alpha by Target.Speed
 * times deltaTime and writes it back through ApplyAlpha until the limit is reached, then goes
 * Idle. The fade-in limit is 1, or DisableAlpha when the button has a CanvasGroupDisabler that is
 * disabled.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.UI {

    public class ListItemButtonTweener : MonoBehaviour {

        public ListItemButton Target;
        public CanvasGroupDisabler TargetDisabler;

        /// <summary>
        /// Defaults to Idle, the first enum member, so a new tweener does nothing until a fade is
        /// started.
        /// </summary>
        private State currentState;

        public static ListItemButtonTweener CreateTweener(ListItemButton listItemButton)
        {
            GameObject go = new GameObject("ListItemButtonTweener", typeof(ListItemButtonTweener));
            go.transform.parent = Ru.Mirefen.AirhockeyVR.UI.TweenerTools.RootTweenerObject.transform;

            var tweener = go.GetComponent<ListItemButtonTweener>();
            tweener.Target = listItemButton;
            // Left null when the button has no CanvasGroupDisabler; MaxAlpha then falls back to 1.
            tweener.TargetDisabler = listItemButton.GetComponent<CanvasGroupDisabler>();
            return tweener;
        }

        public void StartFadeIn()
        {
            // Switching state mid-fade reverses from the current Alpha without resetting it.
            currentState = State.FadeIn;
        }

        public void StartFadeOut()
        {
            currentState = State.FadeOut;
        }

        private void Awake()
        {
            ThirtyFPSTween.Instance.OnTick += OnUpdate;
        }

        private void OnUpdate(float time, float deltaTime)
        {
            switch (currentState)
            {
                case State.Idle:
                    break;
                case State.FadeIn:
                    HandleFadeIn(deltaTime);
                    break;
                case State.FadeOut:
                    HandleFadeOut(deltaTime);
                    break;
                default:
                    break;
            }
        }

        private void HandleFadeIn(float deltaTime)
        {
            float maxAlpha = MaxAlpha();
            // ApplyAlpha clamps to 1, so the fade ends exactly at 1. With a lower maxAlpha it
            // stops after the first step that reaches or passes it.
            if (Target.Alpha < maxAlpha)
            {
                Target.Alpha += Target.Speed * deltaTime;
                Target.ApplyAlpha(Target.Alpha);
            }
            else
            {
                currentState = State.Idle;
            }
        }

        private void HandleFadeOut(float deltaTime)
        {
            // A final step below 0 is clamped to 0 by ApplyAlpha, so the next tick finds 0 and
            // goes Idle.
            if (Target.Alpha > 0)
            {
                Target.Alpha -= Target.Speed * deltaTime;
                Target.ApplyAlpha(Target.Alpha);
            }
            else
            {
                currentState = State.Idle;
            }
        }

        private float MaxAlpha()
        {
            // The limit is read on every tick, so changing the disabler mid-fade changes where the
            // fade stops.
            if (TargetDisabler != null)
            {
                if (!TargetDisabler.IsEnabled)
                {
                    return TargetDisabler.DisableAlpha;
                }
            }

            return 1.0f;
        }

        private enum State
        {
            Idle,
            FadeOut,
            FadeIn
        }
    }
}
