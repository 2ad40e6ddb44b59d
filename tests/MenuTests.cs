/*
 * Drives Menu with its dialogs, the touchpad back button and the Escape key against a
 * single-player GameController. It checks status changes, which dialogs appear and whether the
 * menu buttons are visible. Build wires each dialog's answers to Menu and its visibility to
 * MenuButtonsHolder and to the shown list, then runs one frame. StartAndPlay starts a game and
 * runs past its start-up so the status is Game. Goals ends a match by scoring the limit for one
 * side.
 */
using System.Collections.Generic;
using Assets.FibrumAPI.Scripts;
using Ru.Mirefen.AirhockeyVR;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.IAP;
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using UnityEngine;
using Xunit;
using PlayerType = Ru.Mirefen.AirhockeyVR.PlayerType;

namespace Tests
{
    public class MenuTests : EngineTest
    {
        private GameController game;
        private Menu menu;
        private MenuButtonsHolder holder;
        private OVRTouchpadSimpleHelper touchpad;
        private MenuDialog home, paused, offer, buy;
        /// <summary>
        /// Dialogs in the order they became visible; tests clear it before the step they check.
        /// </summary>
        private readonly List<MenuDialog> shown = new List<MenuDialog>();

        private void Build()
        {
            game = Create("GameController").AddComponent<GameController>();
            // A network controller is present too, so the buttons' response to network games can
            // be checked.
            Create("NetworkGameController").AddComponent<NetworkGameControllerBehaviour>();
            holder = Create("MenuButtons").AddComponent<MenuButtonsHolder>();
            // Menu and holder must exist before Dialog runs, since it wires their handlers.
            var menuObject = Create("Menu");
            var dialogs = menuObject.AddComponent<MenuDialogController>();
            menu = menuObject.AddComponent<Menu>();
            menu.DialogController = dialogs;
            dialogs.OculusHomeDialog = home = Dialog("OculusHome", menuObject);
            dialogs.GamePausedDialog = paused = Dialog("GamePaused", menuObject);
            dialogs.NewGameOfferingDialog = offer = Dialog("NewGameOffer", menuObject);
            dialogs.BuyAppOfferingDialog = buy = Dialog("BuyAppOffer", menuObject);
            touchpad = Create("Touchpad").AddComponent<OVRTouchpadSimpleHelper>();
            // Touchpad back taps go to the menu; UsedBackPressDoesNothing rewires this.
            touchpad.OnBackButton.AddListener(menu.OnBackButtonTap);
            // One frame lets every component start before any test step.
            Run(0.02f);
        }

        private MenuDialog Dialog(string name, GameObject parent)
        {
            var gameObject = Create(name, parent);
            // Dialogs start hidden, and only notifications with visible true are recorded.
            gameObject.SetActive(false);
            var dialog = gameObject.AddComponent<MenuDialog>();
            dialog.OnYes.AddListener(menu.OnYesClick);
            dialog.OnNo.AddListener(menu.OnNoClick);
            dialog.OnCancel.AddListener(menu.OnCancel);
            dialog.OnVisibilityChange.AddListener(holder.OnDialogVisiblityChange);
            dialog.OnVisibilityChange.AddListener(visible => { if (visible) shown.Add(dialog); });
            return dialog;
        }

        private static void Escape()
        {
            // The key-up is followed by a frame so the key is handled.
            EngineHost.PressKeyUp(KeyCode.Escape);
            Run(0.02f);
        }

        private bool Buttons
        {
            get { return holder.gameObject.activeSelf; }
        }

        private void Goals(System.Action goal)
        {
            // Calls goal ScoreLimit times, enough to end a match with the opposite side winning.
            for (var i = 0; i < game.ScoreLimit; i++)
            {
                goal();
            }
        }

        private void StartAndPlay()
        {
            menu.ClickOnNewGameButton();
            // 3.1 s outlasts the start-up, so the status is Game afterwards.
            Run(3.1f);
        }

        // The menu starts, pauses, resumes, stops and offers games; the buttons follow local and network games.
        [Fact]
        public void MenuDrivesSinglePlayerGame()
        {
            Build();
            var winners = new List<PlayerType>();
            game.OnGameFinish.AddListener(winners.Add);
            var menuOpens = 0;
            game.OnMenuOpen.AddListener(() => menuOpens++);
            Assert.True(Buttons);
            menu.ClickOnNewGameButton();
            // Starting hides the buttons at once.
            Assert.Equal(GameStatus.GameStarting, game.CurrentStatus);
            Assert.False(Buttons);
            Run(3.1f);
            Assert.Equal(GameStatus.Game, game.CurrentStatus);
            touchpad.ProvokeTapOnBack();
            Assert.Equal(GameStatus.Pause, game.CurrentStatus);
            Assert.True(paused.gameObject.activeSelf);
            // On the pause dialog, No and Cancel both resume; Yes abandons the game to
            // MenuGamePlay and shows the buttons.
            paused.NoClick();
            Assert.Equal(GameStatus.Game, game.CurrentStatus);
            Assert.False(paused.gameObject.activeSelf);
            touchpad.ProvokeTapOnBack();
            paused.CancelClick();
            Assert.Equal(GameStatus.Game, game.CurrentStatus);
            touchpad.ProvokeTapOnBack();
            paused.YesClick();
            Assert.Equal(GameStatus.MenuGamePlay, game.CurrentStatus);
            Assert.True(Buttons);

            StartAndPlay();
            // GoalToMe scored up to the limit makes the bot win.
            Goals(game.GoalToMe);
            Assert.Equal(new[] { PlayerType.Bot }, winners);
            Assert.Equal(GameStatus.GameEnding, game.CurrentStatus);
            Assert.True(offer.gameObject.activeSelf);
            Assert.False(Buttons);
            // Yes on the offer restarts only on the next frame.
            offer.YesClick();
            Assert.Equal(GameStatus.GameEnding, game.CurrentStatus);
            Run(0.02f);
            Assert.Equal(GameStatus.GameStarting, game.CurrentStatus);
            Run(3.1f);
            Goals(game.GoalToBot);
            Assert.Equal(new[] { PlayerType.Bot, PlayerType.Main }, winners);
            offer.CancelClick();
            Assert.Equal(GameStatus.MenuGamePlay, game.CurrentStatus);
            // Only one OnMenuOpen is raised across both returns to the menu.
            Assert.Equal(1, menuOpens);
            Assert.True(Buttons);

            // The network callbacks are invoked directly: pre-start hides the buttons, and finish
            // or interrupt shows them again.
            var network = Object.FindObjectOfType<NetworkGameControllerBehaviour>().GameController;
            network.OnPreGameStartCallback();
            Assert.False(Buttons);
            network.OnGameFinishCallback(Ru.Mirefen.AirhockeyVR.Networking.GameController.PlayerType.Owner);
            Assert.True(Buttons);
            network.OnPreGameStartCallback();
            network.OnGameInterruptCallback();
            Assert.True(Buttons);

            // Escape in the menu shows the home dialog and hides the buttons; only its Yes
            // requests quitting.
            Escape();
            Assert.True(home.gameObject.activeSelf);
            Assert.False(Buttons);
            Assert.False(EngineHost.QuitRequested);
            home.YesClick();
            Assert.True(EngineHost.QuitRequested);
            Assert.Empty(EngineHost.Exceptions);
        }

        // After the free games the buy-app offer shows and nothing starts, until the app is purchased.
        [Fact]
        public void FreeGamesRunOutUntilPurchased()
        {
            Build();
            var starts = 0;
            game.OnPreGameStart.AddListener(() => starts++);
            // Each free game is started and then abandoned through pause and Yes, so each counts
            // as started.
            for (var i = 0; i < FreeGameInfo.FreeSinglePlayerGames; i++)
            {
                StartAndPlay();
                touchpad.ProvokeTapOnBack();
                paused.YesClick();
            }
            shown.Clear();
            // With the free games spent, starting raises no pre-start event, keeps MenuGamePlay
            // and shows only the buy offer.
            menu.ClickOnNewGameButton();
            Assert.Equal(FreeGameInfo.FreeSinglePlayerGames, starts);
            Assert.Equal(GameStatus.MenuGamePlay, game.CurrentStatus);
            Assert.Equal(new[] { buy }, shown);
            Assert.False(Buttons);
            // Yes on the buy offer does not start a game.
            buy.YesClick();
            Run(0.1f);
            Assert.Equal(GameStatus.MenuGamePlay, game.CurrentStatus);

            // Once the app is purchased, the next start goes through without another dialog.
            FibrumAPI.Instance.IsPurchased = true;
            menu.ClickOnNewGameButton();
            Assert.Equal(FreeGameInfo.FreeSinglePlayerGames + 1, starts);
            Assert.Equal(GameStatus.GameStarting, game.CurrentStatus);
            Assert.Equal(new[] { buy }, shown);
        }

        // Back shows the home dialog in the menu, pauses in a game and is ignored in every other status.
        [Theory]
        [InlineData(GameStatus.MenuGamePlay, true)]
        [InlineData(GameStatus.Game, false)]
        [InlineData(GameStatus.GameStarting, true)]
        [InlineData(GameStatus.Pause, false)]
        [InlineData(GameStatus.GameEnding, true)]
        public void BackPressFollowsStatus(GameStatus status, bool escape)
        {
            Build();
            if (status != GameStatus.MenuGamePlay)
            {
                menu.ClickOnNewGameButton();
            }
            // The comparison relies on Game, Pause and GameEnding following GameStarting in the
            // enum order; each step brings the game to the status under test.
            if (status > GameStatus.GameStarting)
            {
                Run(3.1f);
            }
            if (status == GameStatus.Pause)
            {
                touchpad.ProvokeTapOnBack();
            }
            if (status == GameStatus.GameEnding)
            {
                Goals(game.GoalToBot);
            }
            Assert.Equal(status, game.CurrentStatus);
            shown.Clear();
            // Escape is used where the expected result is no pause, and the touchpad back for Game
            // and Pause.
            if (escape)
            {
                Escape();
            }
            else
            {
                touchpad.ProvokeTapOnBack();
            }
            // Only the menu shows home, and only Game pauses and shows the paused dialog; other
            // statuses stay as they were and show nothing. For example, Game becomes Pause with
            // shown = [paused].
            Assert.Equal(status == GameStatus.Game ? GameStatus.Pause : status, game.CurrentStatus);
            Assert.Equal(status == GameStatus.MenuGamePlay ? new[] { home } : status == GameStatus.Game ? new[] { paused } : new MenuDialog[0], shown);
        }

        // A back press another listener already used changes nothing, in the menu or in a game.
        [Fact]
        public void UsedBackPressDoesNothing()
        {
            Build();
            touchpad.OnBackButton.RemoveAllListeners();
            // The first listener marks the press as used before the menu sees it, so the tap in
            // the menu shows no dialog.
            touchpad.OnBackButton.AddListener(data => data.IsUsed = true);
            touchpad.OnBackButton.AddListener(menu.OnBackButtonTap);
            touchpad.ProvokeTapOnBack();
            StartAndPlay();
            // The Escape press during the game is ignored as well: the game keeps playing and no
            // dialog was ever shown.
            Escape();
            Assert.Equal(GameStatus.Game, game.CurrentStatus);
            Assert.Empty(shown);
        }

        // In multiplayer the back button and every dialog answer leave the game as it is.
        [Fact]
        public void MenuHandlersDoNothingInMultiplayer()
        {
            Build();
            StartAndPlay();
            var resumes = 0;
            game.OnGameResume.AddListener(() => resumes++);
            // Switching the type mid-game makes every handler below do nothing.
            Settings.CurrentGameType = Settings.GameType.MultiPlayer;
            touchpad.ProvokeTapOnBack();
            Escape();
            paused.NoClick();
            paused.CancelClick();
            paused.YesClick();
            offer.CancelClick();
            offer.YesClick();
            home.YesClick();
            // After a further 0.1 s the game is still running, has never resumed, has no quit
            // request, and no dialog has shown.
            Run(0.1f);
            Assert.Equal(GameStatus.Game, game.CurrentStatus);
            Assert.Equal(0, resumes);
            Assert.False(EngineHost.QuitRequested);
            Assert.Empty(shown);
        }
    }
}
