using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Shows the menu buttons only when no match is running and no dialog is open.
    /// </summary>
    public class MenuButtonsHolder : MonoBehaviour
    {

        private bool gameStateVisiblity = true;

        private bool dialogStateVisibility = true;

        public void OnDialogVisiblityChange(bool dialogVisibility)
        {
            // Stores the inverse, because open dialogs hide the buttons.
            dialogStateVisibility = !dialogVisibility;
            SetVisiblity();
        }

        private void Start()
        {
            // Listens to both the local and the network game controllers so either kind of match
            // hides the buttons.
            GameControllerTool.SubscribeToGameController(null, OnPreGameStart, null, null, OnGameFinish, OnGameInterrupt, null);
            GameControllerTool.SubscribeToNetworkGameController(null, OnPreGameStart, null, null, OnGameFinish, OnGameInterrupt, null);
            SetVisiblity();
        }

        private void OnGameFinish(PlayerType arg0)
        {
            gameStateVisiblity = true;
            SetVisiblity();
        }

        private void OnGameInterrupt()
        {
            gameStateVisiblity = true;
            SetVisiblity();
        }

        private void OnPreGameStart()
        {
            gameStateVisiblity = false;
            SetVisiblity();
        }

        private void SetVisiblity()
        {
            // Both conditions must hold; either one alone hides the holder.
            gameObject.SetActive((gameStateVisiblity && dialogStateVisibility));
        }
    }
}
