/*
 * Drives one entry of a drop list by colouring its caption and icon by state and fading its
 * CanvasGroup. Selection outranks hover: while IsSelected, pointer enter and exit only record
 * IsEntered. Once selection is cleared, that record decides between the highlighted and normal
 * colours. Awake stores the normal colours and creates a ListItemButtonTweener, which animates
 * fades by calling ApplyAlpha; the Instant methods set the alpha directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Ru.Mirefen.AirhockeyVR.UI;

namespace Ru.Mirefen.AirhockeyVR {
    public class ListItemButton : MonoBehaviour {

        public Color HighlightedCaptionTextColor;
        public Color HighlightedIconColor;
        public Color SelectedCaptionTextColor;
        public Color SelectedIconColor;

        /// <summary>
        /// Current fade level, kept equal to the CanvasGroup alpha by ApplyAlpha; the tweener reads
        /// it and steps it.
        /// </summary>
        public float Alpha;

        /// <summary>
        /// Fade rate in alpha per second of tick time. At 0.25 a full fade from 0 to 1 takes about
        /// 4 seconds.
        /// </summary>
        public float Speed = 0.25f;


        public bool IsSelected { get; set; }
        public bool IsEntered { get; private set; }

        private CanvasGroup canvasGroup;
        private Text captionText;
        private Image icon;

        /// <summary>
        /// The colours the caption and icon had in Awake, restored when the item is neither
        /// selected nor hovered.
        /// </summary>
        private Color normalCaptionTextColor;
        private Color normalIconColor;

        private ListItemButtonTweener tweener;


        public void SetAsSelect()
        {
            IsSelected = true;
            SetColors(SelectedCaptionTextColor, SelectedIconColor);
        }

        public void ResetSelect()
        {
            IsSelected = false;
            // Falls back to the highlight if the pointer is still over the item, and otherwise to
            // the normal colours.
            CheckIfEnteredAndSetColors();
        }

        public void FadeIn()
        {
            tweener.StartFadeIn();
        }

        public void FadeOut()
        {
            tweener.StartFadeOut();
        }

        public void InstantFadeIn()
        {
            ApplyAlpha(1.0f);
        }

        public void InstantFadeOut()
        {
            ApplyAlpha(0.0f);
        }


        public void OnPointerEnter()
        {
            IsEntered = true;
            if (!IsSelected)
            {
                SetColors(HighlightedCaptionTextColor, HighlightedIconColor);
            }
        }

        public void OnPointerExit()
        {
            IsEntered = false;
            if (!IsSelected)
            {
                SetColors(normalCaptionTextColor, normalIconColor);
            }
        }

        public void ApplyAlpha(float targetAlpha)
        {
            // The clamp lets the tweener's last step overshoot while Alpha itself never leaves the
            // 0 to 1 range.
            Alpha = Mathf.Clamp(targetAlpha, 0, 1);
            canvasGroup.alpha = Alpha;
        }



        private void CheckIfEnteredAndSetColors()
        {
            if (IsEntered)
            {
                SetColors(HighlightedCaptionTextColor, HighlightedIconColor);
            }
            else
            {
                SetColors(normalCaptionTextColor, normalIconColor);
            }
        }

        private void SetColors(Color captionTextColor, Color iconColor)
        {
            captionText.color = captionTextColor;
            icon.color = iconColor;
        }


        private void Awake()
        {
            canvasGroup = GetComponent<CanvasGroup>();
            // GetComponentInChildren also searches this object itself, so the first Text and the
            // first Image found are the ones that get recoloured.
            captionText = GetComponentInChildren<Text>();
            normalCaptionTextColor = captionText.color;
            icon = GetComponentInChildren<Image>();
            normalIconColor = icon.color;
            Alpha = canvasGroup.alpha;

            // Created in Awake, before any Start runs, so FadeIn and FadeOut already work when
            // other objects call them from Start.
            tweener = ListItemButtonTweener.CreateTweener(this);
        }
    }

}
