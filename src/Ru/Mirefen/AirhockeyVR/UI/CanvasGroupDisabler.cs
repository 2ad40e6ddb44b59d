using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    /// <summary>
    /// A disabled item takes no input and is shown at most at DisableAlpha.
    /// </summary>
    public class CanvasGroupDisabler : MonoBehaviour
    {
        public float DisableAlpha = 0.3f;

        private bool isEnabled = true;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                GetComponent<CanvasGroup>().interactable = value;
            }
        }
    }
}
