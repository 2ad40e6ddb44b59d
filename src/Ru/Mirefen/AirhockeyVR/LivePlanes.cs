/*
 * Switches between a high and a low quality plane set by effect level and forwards game start and
 * end to the active set's animation component. Start applies the level at once, registers its
 * handlers with both game controller helpers, then starts the active set immediately.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR {
    public class LivePlanes : MonoBehaviour {
        public GameObject HighQualityPlanes;
        public GameObject LowQualityPlanes;

        /// <summary>
        /// Only an active set receives the call; if neither set is active, nothing happens.
        /// </summary>
        public void OnGameStart() {
            if (HighQualityPlanes.activeSelf) {
                HighQualityPlanes.GetComponent<AnimatedPlane>().OnGameStart();
            } else if (LowQualityPlanes.activeSelf) {
                LowQualityPlanes.GetComponent<LowQualityAnimatedPlane>().OnGameStart();
            }
        }

        public void OnGameEnd() {
            if (HighQualityPlanes.activeSelf) {
                HighQualityPlanes.GetComponent<AnimatedPlane>().OnGameEnd();
            } else if (LowQualityPlanes.activeSelf) {
                LowQualityPlanes.GetComponent<LowQualityAnimatedPlane>().OnGameEnd();
            }
        }

        /// <summary>
        /// The winner is ignored; this overload just forwards to the parameterless version.
        /// </summary>
        public void OnGameEnd(PlayerType winner) {
            OnGameEnd();
        }

        private void Start() {
            Settings.OnEffectLevelChange.AddListener(Check);
            Check();

            GameControllerTool.SubscribeToGameController(null, OnGameStart, null,
                null, OnGameEnd, OnGameEnd, null);
            GameControllerTool.SubscribeToNetworkGameController(null, OnGameStart, null,
                null, OnGameEnd, OnGameEnd, null);


            // Check has already run above, so activeSelf here reflects the current effect level.
            OnGameStart();
        }

        private void OnDestroy() {
            Settings.OnEffectLevelChange.RemoveListener(Check);
        }

        private void Check() {
            bool high = Settings.CurrentEffectLevel == Settings.EffectLevel.High;
            HighQualityPlanes.SetActive(high);
            LowQualityPlanes.SetActive(!high);
        }
    }
}
