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
                // The ?? operator tests the C# reference, so a destroyed root would not be
                // recreated.
                return rootTweenerObject ?? (rootTweenerObject = new GameObject("RootTweenerObject"));
            }
        }
    }

}
