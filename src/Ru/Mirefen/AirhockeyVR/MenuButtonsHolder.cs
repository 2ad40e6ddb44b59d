/*
 * Shows this GameObject only while no game is running and no dialog is open. SetVisibility ANDs
 * two flags: the game flag is driven by events from both the local and network game controllers,
 * and the dialog flag by OnDialogVisiblityChange.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class MenuButtonsHolder : MonoBehaviour
    {

        private bool gameStateVisibility = true;

        private bool dialogStateVisibility = true;

        public void OnDialogVisiblityChange(bool dialogVisibility)
        {
            // Stored inverted: a visible dialog means the buttons must hide.
            dialogStateVisibility = !dialogVisibility;
            SetVisibility();
        }

        private void Start()
        {
            // Hides on pre-game start and shows again on finish or interrupt, with the same
            // handlers registered for local and network games.
            GameControllerTool.SubscribeToGameController(null, OnPreGameStart, null, null, OnGameFinish, OnGameInterrupt, null);
            GameControllerTool.SubscribeToNetworkGameController(null, OnPreGameStart, null, null, OnGameFinish, OnGameInterrupt, null);
            SetVisibility();
        }

        private void OnGameFinish(PlayerType winner)
        {
            gameStateVisibility = true;
            SetVisibility();
        }

        private void OnGameInterrupt()
        {
            gameStateVisibility = true;
            SetVisibility();
        }

        private void OnPreGameStart()
        {
            gameStateVisibility = false;
            SetVisibility();
        }

        private void SetVisibility()
        {
            // Nothing here unsubscribes on disable, so game events still arrive while the object
            // is inactive and can reactivate it.
            gameObject.SetActive(gameStateVisibility && dialogStateVisibility);
        }
    }
}
