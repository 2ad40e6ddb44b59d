/*
 * Fades a renderer's material color between IdleColor and BaseColor on the ticks of
 * ThirtyFPSTween.Instance. Game start moves the fade toward BaseColor and game end moves it back
 * toward IdleColor. Each tick advances the fade until it is within tolerance of its end, then the
 * component idles.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR {
    public class LowQualityAnimatedPlane : MonoBehaviour {
        private enum Stage {
            Idle,
            Activating,
            Deactivating,
        }

        public Color BaseColor;
        public Color IdleColor;
        public float FadeSpeed = 1f/3f;

        private const float Tolerance = 0.01f;
        private const string ColorParamName = "_MultiplyColor";

        private Material targetMaterial;
        /// <summary>
        /// Fade position, where 0 is IdleColor and 1 is BaseColor. It persists across stages, so a
        /// reversal continues from the current value.
        /// </summary>
        private float currentLerp = 0f;
        private Stage currentStage = Stage.Idle;

        public void OnGameStart() {
            currentStage = Stage.Activating;
        }

        public void OnGameEnd() {
            currentStage = Stage.Deactivating;
        }

        private void Start() {
            // Writing sharedMaterial changes the color on every renderer that uses this material.
            targetMaterial = GetComponentInChildren<Renderer>().sharedMaterial;
            SetColor(Color.Lerp(IdleColor, BaseColor, 0f));

            ThirtyFPSTween.Instance.OnTick += OnTick;
        } 

        private void OnDestroy() {
            ThirtyFPSTween.Instance.OnTick -= OnTick;
        }

        private void OnTick(float time, float deltaTime) {
            switch (currentStage) {
                case Stage.Idle:
                    return;
                case Stage.Activating:
                    Activating(deltaTime);
                    break;
                case Stage.Deactivating:
                    Deactivating(deltaTime);
                    break;
            }
        }

        private void Activating(float deltaTime) {
            // At the default FadeSpeed of 1/3, a full fade from 0 to 1 takes 3 units of
            // accumulated deltaTime.
            currentLerp += deltaTime * FadeSpeed;
            currentLerp = Mathf.Clamp(currentLerp, 0f, 1f);
            SetColor(Color.Lerp(IdleColor, BaseColor, currentLerp));

            // A value of 0.995 already counts as done, which leaves the color just short of
            // BaseColor.
            if (Math.Abs(currentLerp - 1f) < Tolerance) {
                currentStage = Stage.Idle;
            }
        }

        private void Deactivating(float deltaTime) {
            currentLerp -= deltaTime * FadeSpeed;
            currentLerp = Mathf.Clamp(currentLerp, 0f, 1f);
            SetColor(Color.Lerp(IdleColor, BaseColor, currentLerp));

            if (Math.Abs(currentLerp) < Tolerance) {
                currentStage = Stage.Idle;
            }
        }

        private void SetColor(Color color) {
            targetMaterial.SetColor(ColorParamName, color);
        }
    }
}
