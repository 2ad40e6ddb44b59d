/*
 * Owns the scene's NetworkGameController. It builds the controller on first read and gives it the
 * washer and motion controller found in the scene. It also runs delayed actions as coroutines and
 * passes the application's quit on to the controller.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class NetworkGameControllerBehaviour : MonoBehaviour
    {
        private NetworkGameController gameController;

        /// <summary>
        /// Built on first use, so readers in any Awake get it whatever the Awake order.
        /// </summary>
        public NetworkGameController GameController
        {
            get
            {
                if (gameController == null)
                {
                    // Both lookups skip inactive objects, so a first read made before they are
                    // active leaves them null for the controller's life.
                    gameController = new NetworkGameController(FindObjectOfType<Washer>(), this)
                    {
                        MotionController = FindObjectOfType<NetworkMotionController>()
                    };
                }
                return gameController;
            }
        }

        public void DoAction(Action action, float seconds)
        {
            // The action runs after the delay only while this behaviour keeps running; disabling
            // its object stops the coroutine.
            StartCoroutine(DoActionRoutine(action, seconds));
        }

        private IEnumerator DoActionRoutine(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        private void OnApplicationQuit()
        {
            // Reading the property here builds the controller if nothing has read it before.
            GameController.OnApplicationQuit();
        }
    }
}
