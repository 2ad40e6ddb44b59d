/*
 * Gives scene-wide access to one table component through a lazily cached static lookup. The lookup
 * searches the scene again whenever the cached component has marked itself destroyed.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class AeroHockeyTable : MonoBehaviour
    {
        public Transform TrackingSpace;

        public Transform TablePlaneCenter;

        public bool IsDestroyed { get; private set; }

        private static AeroHockeyTable instance;
        public static AeroHockeyTable Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<AeroHockeyTable>();
                }
                // OnDestroy sets this flag, so a cached table that has been torn down is replaced
                // by a fresh search instead of being returned.
                if (instance != null && instance.IsDestroyed)
                {
                    instance = FindObjectOfType<AeroHockeyTable>();
                }
                return instance;
            }
        }

        void OnDestroy()
        {
            IsDestroyed = true;
        }
    }
}
