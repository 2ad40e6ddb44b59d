/*
 * Measures where the gaze meets this viewport as a value from -1 at the bottom to 1 at the top.
 * Pointer enter and exit gate it: while the pointer is inside, Update intersects the
 * CenterEyeAnchor's forward ray with the viewport plane and converts the hit to local height.
 * Outside, LookHeight reads 0. RectHeight is cached in Awake for LookScrollView's indicator.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ru.Mirefen.AirhockeyVR.UI.LookScroll
{
    public class LookScrollViewport : MonoBehaviour, IPointerEnterHandler,
        IPointerExitHandler
    {

        private bool isPointerEnter;
        private Transform centerEyeAnchor;


        private float lookHeight;
        public float LookHeight
        {
            // Reads 0 while the pointer is outside, so the last value measured inside cannot keep
            // scrolling.
            get { return isPointerEnter ? lookHeight : 0; }
        }

        public float RectHeight { get; private set; }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isPointerEnter = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isPointerEnter = false;
        }

        private float semiHeight;

        private void Awake()
        {
            // An object named CenterEyeAnchor must exist when Awake runs; otherwise Find returns
            // null and .transform throws.
            centerEyeAnchor = GameObject.Find("CenterEyeAnchor").transform;
            RectHeight = GetComponent<RectTransform>().GetHeight();
            semiHeight = RectHeight / 2.0f;
        }

    private void Update()
        {
            if (isPointerEnter)
            {
                Vector3 intersection;
                MathTools.LinePlaneIntersection(out intersection, centerEyeAnchor.position, centerEyeAnchor.forward, transform.forward, transform.position);
                // Brings the world-space hit into this rect's local space, so y is measured from
                // its pivot.
                intersection = transform.InverseTransformPoint(intersection);
                // The viewport's pivot sits on its top edge, as a scroll view's does: shifting by
                // half the height maps the bottom edge to -1, the centre to 0 and the top to 1.
                intersection.y += semiHeight;
                float result = intersection.y/semiHeight;
                // Example: with RectHeight 200, a hit 50 below the top gives -50+100=50, and
                // 50/100 gives 0.5. Hits beyond the rect clamp to -1 or 1.
                lookHeight = Mathf.Clamp(result, -1, 1);
            }

           
        }
    }

}
