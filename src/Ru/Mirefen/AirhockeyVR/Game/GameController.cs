/*
 * Runs the single-player game as a state machine. StartNewGame counts a free game, resets the
 * score, raises OnPreGameStart and starts the intro; when the intro ends, the status becomes Game
 * and OnGameStart fires. Each goal adds to one side, and the first side to reach ScoreLimit ends
 * the game through OnGameFinish. Pause, resume, stop and menu set the status and raise their event
 * without checking the current status. Instance points at the controller that woke last.
 */
using System;
using Ru.Mirefen.AirhockeyVR.IAP;
using UnityEngine;
using UnityEngine.Events;

namespace Ru.Mirefen.AirhockeyVR.Game
{
    /// <summary>
    /// Runs the single-player game: intro, play, pause and the score up to ScoreLimit.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        [Serializable]
        public class GameFinishEvent : UnityEvent<PlayerType>
        {
        }

        public static GameController Instance { get; private set; }

        /// <summary>
        /// The first side to reach this count wins.
        /// </summary>
        public int ScoreLimit = 7;

        public UnityEvent OnGameStart;
        public UnityEvent OnPreGameStart;
        public UnityEvent OnGamePause;
        public UnityEvent OnGameResume;
        public GameFinishEvent OnGameFinish;
        public UnityEvent OnGameInterrupt;
        public UnityEvent OnMenuOpen;

        private PlayBeginsTweener playBeginsTweener;
        private int myCount;
        private int botCount;

        public GameStatus CurrentStatus { get; private set; }

        public void StartNewGame()
        {
            // Every start counts against the free single-player games, including a restart.
            FreeGameInfo.IncrementSinglePlayerGamesCount();
            myCount = 0;
            botCount = 0;
            OnPreGameStart.Invoke();
            playBeginsTweener.Show();
            // The status becomes GameStarting at once, and Game only when the intro's OnTweenEnd
            // arrives, at least Duration seconds later.
            CurrentStatus = GameStatus.GameStarting;
        }

        public void PauseGame()
        {
            // The event fires before the status changes, so pause listeners still see the old
            // status.
            OnGamePause.Invoke();
            CurrentStatus = GameStatus.Pause;
        }

        public void ResumeGame()
        {
            OnGameResume.Invoke();
            CurrentStatus = GameStatus.Game;
        }

        public void StopGame()
        {
            // Here the status changes first, so interrupt listeners already see MenuGamePlay.
            CurrentStatus = GameStatus.MenuGamePlay;
            OnGameInterrupt.Invoke();
        }

        public void ProvokeOnMenuEvent()
        {
            CurrentStatus = GameStatus.MenuGamePlay;
            OnMenuOpen.Invoke();
        }

        /// <summary>
        /// The puck entered the player's net.
        /// </summary>
        public void GoalToMe()
        {
            botCount++;
            CheckIfHasWinner();
        }

        /// <summary>
        /// The puck entered the bot's net.
        /// </summary>
        public void GoalToBot()
        {
            myCount++;
            CheckIfHasWinner();
        }

        private void CheckIfHasWinner()
        {
            // The counts are compared for equality and the player is checked first. With
            // ScoreLimit 7 and the bot at 6, GoalToMe makes 7 and the bot wins.
            if (myCount == ScoreLimit)
            {
                Finish(PlayerType.Main);
            }
            else if (botCount == ScoreLimit)
            {
                Finish(PlayerType.Bot);
            }
        }

        private void Finish(PlayerType winner)
        {
            CurrentStatus = GameStatus.GameEnding;
            OnGameFinish.Invoke(winner);
        }

        private void Awake()
        {
            Instance = this;
            // A controller starts in MenuGamePlay until StartNewGame is called.
            CurrentStatus = GameStatus.MenuGamePlay;
            playBeginsTweener = PlayBeginsTweener.CreateTweener();
            // The intro listener is added once, when the controller wakes, so every StartNewGame
            // ends through it.
            playBeginsTweener.OnTweenEnd.AddListener(OnPlayBeginsTweenEnd);
        }

        private void OnPlayBeginsTweenEnd()
        {
            CurrentStatus = GameStatus.Game;
            OnGameStart.Invoke();
        }
    }
}
