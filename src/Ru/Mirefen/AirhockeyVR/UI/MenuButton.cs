/*
 * Top-level menu button that fades its caption in on pointer enter and out on exit, and opens or
 * closes an optional drop list with it. While IsDisabled both handlers do nothing. Start finds the
 * FadingText on CaptionText and hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{

    public class MenuButton : MonoBehaviour {

        public bool IsDisabled;
        public Text CaptionText;
        public AnimatedVerticalLayout DropList;

        private FadingText captionTextFading;



        public void OnPointerEnter()
        {
            // Returning early also skips the drop list, so disabling the button while its list is
            // open leaves the list open.
            if (IsDisabled)
                return;
            captionTextFading.FadeIn();

            if (DropList != null)
                DropList.Open();
        }

        public void OnPointerExit()
        {
            if (IsDisabled)
                return;
            captionTextFading.FadeOut();

            if (DropList != null)
                DropList.Close();
        }

        private void Start()
        {
            captionTextFading = CaptionText.GetComponent<FadingText>();
            captionTextFading.InstantFadeOut();
        }
    }
}
