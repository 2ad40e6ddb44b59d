/*
 * Scrolls a ScrollRect by gaze. Each frame the viewport's LookHeight, from -1 at the bottom to 1
 * at the top, is scaled by deltaTime and added to the vertical normalized position. An optional
 * indicator is then moved to match. Looks within 0.25 of the centre, and any look while the
 * pointer is outside the viewport (LookHeight 0), leave the scroll unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI.LookScroll {

    public class LookScrollView : MonoBehaviour
    {

        public ScrollRect TargetScrollRect;
        public RectTransform Indicator;
        public LookScrollViewport LookScrollViewport;

        void Update()
        {
            if (Mathf.Abs(LookScrollViewport.LookHeight) > 0.25f)
            {
                // Example: LookHeight 0.5 at 60 frames per second adds about 0.0083 per frame, a
                // full scroll in 2 seconds.
                float stepFactor = LookScrollViewport.LookHeight * Time.deltaTime;
                float next = TargetScrollRect.verticalNormalizedPosition + stepFactor;
                TargetScrollRect.verticalNormalizedPosition = Mathf.Clamp01(next);

                UpdateIndicator();
            }
        }

        private void UpdateIndicator()
        {
            if (Indicator != null)
            {
                Vector2 anchoredPosition = Indicator.anchoredPosition;
                float semiHeight = LookScrollViewport.RectHeight/2.0f;
                float minHeight = -semiHeight;
                float maxHeight = semiHeight;
                // Maps position 0 to the bottom half-height and 1 to the top, each inset by 11.25,
                // then subtracts half the viewport's anchored y. The indicator moves only on
                // frames that scroll.
                anchoredPosition.y = Mathf.Lerp(minHeight + 11.25f, maxHeight - 11.25f, TargetScrollRect.verticalNormalizedPosition) - LookScrollViewport.GetComponent<RectTransform>().anchoredPosition.y/ 2.0f;
                Indicator.anchoredPosition = anchoredPosition;
            }
        }
    }
}
