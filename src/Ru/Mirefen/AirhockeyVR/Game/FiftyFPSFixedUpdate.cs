/*
 * Creates itself on first use and relays Unity's FixedUpdate as OnTick. It fires on every physics
 * step, so its rate follows Time.fixedDeltaTime and is 50 per second only at the default step of
 * 0.02 seconds.
 */
using System;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Game
{
    /// <summary>
    /// Shared clock: OnTick(time, deltaTime) fires on every fixed step, 50 times a second.
    /// </summary>
    public class FiftyFPSFixedUpdate : MonoBehaviour
    {
        private static FiftyFPSFixedUpdate instance;

        /// <summary>
        /// Starts with an empty handler, so FixedUpdate can invoke it before anyone subscribes.
        /// </summary>
        public Action<float, float> OnTick = (time, deltaTime) => { };

        public static FiftyFPSFixedUpdate Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("FiftyFPSFixedUpdate", typeof(FiftyFPSFixedUpdate)).GetComponent<FiftyFPSFixedUpdate>();
                }
                return instance;
            }
        }

        private void FixedUpdate()
        {
            OnTick(Time.time, Time.fixedDeltaTime);
        }
    }
}
