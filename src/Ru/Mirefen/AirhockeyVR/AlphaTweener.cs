/*
 * Animates one float from a start value toward a target at a fixed rate and reports each new value
 * through OnTick. CreateTweener makes a fresh GameObject under the shared tweener root. Awake
 * hooks OnUpdate to ThirtyFPSTween's tick, and Tween arms a run. Each tick then advances the value
 * until it is within 0.0001 of the target. Reset halts a run in place without a final callback.
 */
using System;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR {

    public class AlphaTweener : MonoBehaviour {

        private float from;
        private float to;
        private float speedFactor;
        private float sign;
        private bool isRunning;

        /// <summary>
        /// Starts as an empty lambda, so OnUpdate can invoke it before any handler is added.
        /// </summary>
        public System.Action<float> OnTick = (float alpha) => { };

        public static AlphaTweener CreateTweener()
        {
            GameObject go = new GameObject("AlphaTweener", typeof(AlphaTweener));
            go.transform.parent = Ru.Mirefen.AirhockeyVR.UI.TweenerTools.RootTweenerObject.transform;

            var tweener = go.GetComponent<AlphaTweener>();
            return tweener;
        }



        public void Tween(float tweenFrom, float tweenTo, float tweenSpeedFactor)
        {
            from = tweenFrom;
            to = tweenTo;
            speedFactor = tweenSpeedFactor;
            // Direction of travel: +1 when the target is above the start, -1 when below.
            sign = Mathf.Sign(to - from);
            isRunning = true;
        }

        public void Reset()
        {
            isRunning = false;
        }

        private void Awake()
        {
            ThirtyFPSTween.Instance.OnTick += OnUpdate;
        }

        private void OnUpdate(float time, float deltaTime)
        {
            if (isRunning)
            {
                // The run is finished once the value is within 0.0001 of the target; that tick
                // only clears isRunning and does not call OnTick.
                if (Mathf.Abs(to - from) > 0.0001f)
                {
                    // Example: from 0.5 toward 1 at speed 1 with deltaTime 0.6 gives 1.1. The
                    // clamp below limits it to 1, so the value never overshoots the target in
                    // either direction.
                    float step = from + deltaTime * speedFactor * sign;
                    from = Mathf.Clamp(step, Mathf.Min(from, to), Mathf.Max(from, to));
                    OnTick(from);
                }
                else
                {
                    isRunning = false;
                }
            }
        }
    }

}
