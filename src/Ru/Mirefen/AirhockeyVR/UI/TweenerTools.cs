using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.UI {
    /// <summary>
    /// Lazily creates one shared parent object for all tweeners.
    /// </summary>
    public class TweenerTools
    {

        private static GameObject rootTweenerObject;


        public static GameObject RootTweenerObject
        {
            get
            {
                // Tested as a Unity object, so a destroyed root is made again.
                return rootTweenerObject ? rootTweenerObject : (rootTweenerObject = new GameObject("RootTweenerObject"));
            }
        }
    }

}
