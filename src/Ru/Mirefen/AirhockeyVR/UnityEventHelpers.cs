/*
 * Holds a serializable UnityEvent that carries a bool, so the inspector can show and wire it.
 */
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR
{
    public class UnityEventHelpers
    {
        [System.Serializable]
        public class BoolEvent : UnityEvent<bool>
        {
        }
    }

}
