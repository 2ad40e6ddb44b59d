/*
 * Fades a UI Text by changing only its color's alpha. Awake routes each AlphaTweener tick into
 * SetAlpha, so FadeIn and FadeOut tween from the current alpha toward 1 or 0, and InstantFadeOut
 * resets the tweener and sets 0 directly. All of them need Awake to have run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ru.Mirefen.AirhockeyVR.UI
{
    /// <summary>
    /// Fades its Text's alpha in and out through an AlphaTweener.
    /// </summary>
    public class FadingText : MonoBehaviour
    {
        public float Speed = 2.0f;

        private Text text;
        private AlphaTweener tweener;

        public void FadeIn()
        {
            tweener.Tween(text.color.a, 1.0f, Speed);
        }

        public void FadeOut()
        {
            tweener.Tween(text.color.a, 0.0f, Speed);
        }

        public void InstantFadeOut()
        {
            tweener.Reset();
            SetAlpha(0.0f);
        }

        private void Awake()
        {
            text = GetComponent<Text>();
            tweener = AlphaTweener.CreateTweener();
            tweener.OnTick += SetAlpha;
        }

        private void SetAlpha(float alpha)
        {
            // Text.color is a struct copy, so the copy is edited and then assigned back.
            Color color = text.color;
            color.a = alpha;
            text.color = color;
        }
    }
}
