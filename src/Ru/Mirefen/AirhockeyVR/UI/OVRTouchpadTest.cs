/*
 * Counts single taps and shows the running count, starting at 1, in a UI text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    public class OVRTouchpadTest : MonoBehaviour
    {
        public Text DebugText;
        private int counter = 0;

        public void OnSingleTap()
        {
            counter++;
            DebugText.text = counter.ToString();
        }
    }
}
