/*
 * Attaches one set of callbacks to whichever game controller the scene holds. The local controller
 * takes them as UnityEvent listeners; the network controller takes them as delegates, with its
 * winner converted to the local PlayerType. A call made before the controller exists does nothing,
 * so it should come after that controller is present.
 */
using System;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Subscribes to the local or the network game controller of the scene; a null callback is
    /// skipped, and so is a controller the scene does not hold.
    /// </summary>
    public class GameControllerTool
    {
        public static void SubscribeToGameController(Action onGameStart, Action onPreGameStart, Action onGamePause,
            Action onGameResume, Action<PlayerType> onGameFinish, Action onGameInterrupt, Action onMenuOpen)
        {
            // Instance stays null until some GameController has woken.
            var controller = Game.GameController.Instance;
            if (controller == null)
            {
                return;
            }
            AddListener(controller.OnGameStart, onGameStart);
            AddListener(controller.OnPreGameStart, onPreGameStart);
            AddListener(controller.OnGamePause, onGamePause);
            AddListener(controller.OnGameResume, onGameResume);
            if (onGameFinish != null)
            {
                // The finish event carries a winner, so it is wrapped separately rather than
                // through AddListener.
                controller.OnGameFinish.AddListener(new UnityAction<PlayerType>(onGameFinish));
            }
            AddListener(controller.OnGameInterrupt, onGameInterrupt);
            AddListener(controller.OnMenuOpen, onMenuOpen);
        }

        public static void SubscribeToNetworkGameController(Action onGameStart, Action onPreGameStart, Action onGamePause,
            Action onGameResume, Action<PlayerType> onGameFinish, Action onGameInterrupt, Action onMenuOpen)
        {
            // FindObjectOfType skips inactive objects, so a controller on an inactive object is
            // treated as absent.
            var behaviour = UnityEngine.Object.FindObjectOfType<NetworkGameControllerBehaviour>();
            if (behaviour == null)
            {
                return;
            }
            // Adding a null delegate leaves the callback as it was.
            var controller = behaviour.GameController;
            controller.OnGameStartCallback += onGameStart;
            controller.OnPreGameStartCallback += onPreGameStart;
            controller.OnGamePauseCallback += onGamePause;
            controller.OnGameResumeCallback += onGameResume;
            if (onGameFinish != null)
            {
                // Wrapped in a lambda to convert the network side with ConvertPlayerType, which is
                // why it needs its own null check.
                controller.OnGameFinishCallback += winner => onGameFinish(controller.ConvertPlayerType(winner));
            }
            controller.OnGameInterruptCallback += onGameInterrupt;
            controller.OnMenuOpenCallback += onMenuOpen;
        }

        private static void AddListener(UnityEvent unityEvent, Action action)
        {
            // A null action adds no listener.
            if (action != null)
            {
                unityEvent.AddListener(new UnityAction(action));
            }
        }
    }
}
