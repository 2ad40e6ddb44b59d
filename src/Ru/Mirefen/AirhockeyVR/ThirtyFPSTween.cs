/*
 * Turns variable frame times into fixed ticks for tweens. It creates itself on first use, adds up
 * frame time, and fires OnTick once per 1/30 second, with several ticks in one long frame.
 */
using System;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Shared clock for tweens: OnTick(time, deltaTime) fires 30 times a second of frame time.
    /// </summary>
    public class ThirtyFPSTween : MonoBehaviour
    {
        private const float TickTime = 1.0f / 30;

        private static ThirtyFPSTween instance;

        /// <summary>
        /// Starts with an empty handler, so Update can invoke it before anyone subscribes.
        /// </summary>
        public Action<float, float> OnTick = (time, deltaTime) => { };

        /// <summary>
        /// Time carried over between frames; it stays below TickTime after each Update.
        /// </summary>
        private float elapsed;

        public static ThirtyFPSTween Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("ThirtyFPSTween", typeof(ThirtyFPSTween)).GetComponent<ThirtyFPSTween>();
                }
                return instance;
            }
        }

        private void Update()
        {
            elapsed += Time.deltaTime;
            // A 0.05-second frame fires one tick and carries 0.0167. All ticks in one frame report
            // the same Time.time and the fixed deltaTime.
            while (elapsed >= TickTime)
            {
                elapsed -= TickTime;
                OnTick(Time.time, TickTime);
            }
        }
    }
}
