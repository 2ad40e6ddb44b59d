/*
 * Fades a UI image's alpha toward MaxAlpha when the pointer enters and toward MinAlpha when it
 * leaves. The animation runs in an AlphaTweener created in Start, and each tick writes the alpha
 * into the image colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR {

    public class ControlButtonTweener : MonoBehaviour {

        public Image TargetImage;

        private AlphaTweener tweener;
        public float MaxAlpha = 1.0f;
        public float MinAlpha = 0.5f;
        public float Speed = 1.0f;


        public void OnEnter()
        {
            // Starts from the image's current alpha, so entering in the middle of a fade-out
            // reverses smoothly instead of jumping.
            tweener.Tween(TargetImage.color.a, MaxAlpha, Speed);
        }

        public void OnExit()
        {
            tweener.Tween(TargetImage.color.a, MinAlpha, Speed);
        }

        private void Start()
        {
            tweener = AlphaTweener.CreateTweener();
            tweener.OnTick += OnTick;
            // Writes MinAlpha at once, so the image begins in its exited look.
            OnTick(MinAlpha);
        }

        private void OnTick(float alpha)
        {
            Color color = TargetImage.color;
            color.a = alpha;
            TargetImage.color = color;
        }
    }

   

}
