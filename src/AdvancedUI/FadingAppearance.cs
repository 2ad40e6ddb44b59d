/*
 * Fades a UI object and its CanvasRenderers in or out over several frames. The inherited
 * Appearance and Disappearance hooks only pick a fading mode. Update then moves the shared alpha
 * by Time.deltaTime * Speed each frame until it reaches 1 or 0. At that point it stops fading,
 * clears isProcessing and leaves the object active or inactive.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdvancedUI
{
    public class FadingAppearance : BaseAppearance
    {
        enum FadingType
        {
            None,
            Appearance,
            Disappearance
        }

        public float Speed = 1;

        List<CanvasRenderer> canvases;
        FadingType fadingType;

        /// <summary>
        /// Reads only the first collected renderer, so the object or one of its children must carry
        /// a CanvasRenderer. SetAlphaToCanvases writes the same value to every renderer, so the
        /// first one stands for all of them.
        /// </summary>
        float CurrentAlpha { get { return canvases[0].GetAlpha(); } }

        protected override void Appearance()
        {
            base.Appearance();
            Debug.Log("Appearance");
            fadingType = FadingType.Appearance;
        }

        protected override void Disappearance()
        {
            base.Disappearance();
            Debug.Log("Disappearance");
            fadingType = FadingType.Disappearance;
            // Keeps the object active during a fade-out, because an inactive GameObject receives
            // no Update calls and the fade could never run.
            gameObject.SetActive(true);
        }

        protected override void Awake()
        {
            canvases = new List<CanvasRenderer>();
            CanvasRenderer canvasRendererSelf = gameObject.GetComponent<CanvasRenderer>();
            if (canvasRendererSelf)
            {
                canvases.Add(canvasRendererSelf);
            }
            canvases.AddRange(gameObject.GetComponentsInChildren<CanvasRenderer>());
        }

        protected override void Update()
        {
            base.Update();

            if (fadingType == FadingType.Appearance)
            {
                gameObject.SetActive(true);
                if (CurrentAlpha < 1)
                {
                    // Example: with Speed 2 and a deltaTime of 0.02, alpha rises by 0.04 per
                    // frame, so a full fade takes about 1/Speed = 0.5 s. The clamp lets the last
                    // step land exactly on 1.
                    SetAlphaToCanvases(Mathf.Clamp(CurrentAlpha + (Time.deltaTime * Speed), 0, 1));
                }
                // The check allows a tolerance of 0.001, and the value is then snapped to exactly
                // 1 so every renderer ends fully opaque.
                if (Math.Abs(CurrentAlpha - 1f) < 0.001f)
                {
                    fadingType = FadingType.None;
                    SetAlphaToCanvases(1);
                    isProcessing = false;

                    lockFlag = true;
                    gameObject.SetActive(true);
                    lockFlag = false;
                }
            }
            else if (fadingType == FadingType.Disappearance)
            {
                gameObject.SetActive(true);
                if (CurrentAlpha > 0)
                {
                    SetAlphaToCanvases(Mathf.Clamp(CurrentAlpha - (Time.deltaTime * Speed), 0, 1));
                }

                // This mirrors the fade-in branch: within 0.001 of zero the alpha is snapped to 0
                // and the object is deactivated.
                if (Math.Abs(CurrentAlpha) < 0.001f)
                {
                    fadingType = FadingType.None;
                    SetAlphaToCanvases(0);
                    isProcessing = false;

                    lockFlag = true;
                    gameObject.SetActive(false);
                    lockFlag = false;
                }
            }
        }

        private void SetAlphaToCanvases(float alpha)
        {
            foreach (var canvasRenderer in canvases)
            {
                canvasRenderer.SetAlpha(alpha);
            }
        }
    }
}
