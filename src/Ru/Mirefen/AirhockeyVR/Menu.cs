/*
 * Routes main-menu input to the game controller and the dialog controller. A new-game request
 * starts a game only if the app is purchased or free single-player games remain; otherwise the buy
 * offer dialog is shown. The Yes, No and Cancel handlers branch on which dialog was answered. The
 * back button asks to quit from the menu and pauses a running game. A finished game brings up the
 * new-game offer. Each dialog and back-button handler returns early while the game type is
 * MultiPlayer.
 */
using Assets.FibrumAPI.Scripts;
using UnityEngine;
using Ru.Mirefen.AirhockeyVR.Game;

namespace Ru.Mirefen.AirhockeyVR {
    public class Menu : MonoBehaviour {

        public MenuDialog MenuDialog;
        public MenuDialogController DialogController;

        private GameController gameController;


        public void ClickOnNewGameButton()
        {
            // The free-game check is skipped whenever IsPurchased is true, because ||
            // short-circuits.
            if (FibrumAPI.Instance.IsPurchased || Ru.Mirefen.AirhockeyVR.IAP.FreeGameInfo.IsSinglePlayerGamesAvailable())
            {
                gameController.StartNewGame();
            }
            else
            {
                DialogController.ShowBuyAppOfferingDialog();
            }
                
        }

       

        public void OnYesClick(MenuDialog dialog)
        {

            if (IsMultiplayerNow())
                return;

            if (DialogController.IsOculusHomeDialog(dialog))
            {
                Application.Quit();
            }
            else if (DialogController.IsGamePausedDialog(dialog))
            {
                // Yes on the pause dialog ends the game rather than resuming it.
                gameController.StopGame();
            }
            else if (DialogController.IsNewGameOfferingDialog(dialog))
            {
                // Delays the new-game start by 1/60 s. Invoke finds the method by its name string,
                // so renaming ClickOnNewGameButton silently breaks this call.
                Invoke("ClickOnNewGameButton", 0.016666668f);
            }
            else if (DialogController.IsBuyAppOfferingDialog(dialog))
            {
            }
        }

        public void OnNoClick(MenuDialog dialog)
        {
            if (IsMultiplayerNow())
                return;

            if (DialogController.IsGamePausedDialog(dialog))
            {
                // No on the pause dialog resumes play.
                gameController.ResumeGame();
            }

        }

        public void OnCancel(MenuDialog dialog)
        {
            if (IsMultiplayerNow())
                return;

            if (DialogController.IsGamePausedDialog(dialog))
            {
                gameController.ResumeGame();
            }

            else if (DialogController.IsNewGameOfferingDialog(dialog))
            {
                // Cancelling the new-game offer raises the controller's menu event instead of
                // starting a game.
                gameController.ProvokeOnMenuEvent();
            }
        }

        public void OnBackButtonTap(OVRTouchpadSimpleHelper.BackButtonEventData eventData)
        {
            if (IsMultiplayerNow())
                return;

            // Ignores taps that another handler has already marked as used.
            if (eventData.IsUsed)
                return;

            // Back taps in any status other than MenuGamePlay or Game have no effect.
            if (gameController.CurrentStatus == GameStatus.MenuGamePlay)
            {
                DialogController.ShowOculusHomeDialog();
            }
            else if (gameController.CurrentStatus == GameStatus.Game)
            {
                gameController.PauseGame();
                DialogController.ShowGamePausedDialog();
            }
        }

       

        private void Start()
        {
            gameController = GameController.Instance;
            // Runs in Start, so GameController.Instance must exist by then. The winner passed to
            // OnGameFinish is not used.
            gameController.OnGameFinish.AddListener(OnGameFinish);
        }

        private void OnGameFinish(PlayerType playerType)
        {
            DialogController.ShowNewGameOfferingDialog();
        }

        private bool IsMultiplayerNow()
        {
            return Ru.Mirefen.AirhockeyVR.Settings.CurrentGameType == Settings.GameType.MultiPlayer;
        }
    }

}
