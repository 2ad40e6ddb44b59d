/*
 * Drives one networked air hockey match on top of the shared state layer. StartAsOwner or
 * StartAsGuest wires a connection into the state synchronizer and the motion controller, then
 * plays an intro tween. The status moves from GameStarting to Game when that tween ends. Score
 * changes arrive as counter callbacks from the synchronizer, whether they come from a local
 * GoalToMe or from a received state. Each one updates the display, respawns the washer and checks
 * the score limit. A match ends by reaching the limit, by the connection dropping during play, or
 * by StopGame, and each of these paths reports a result through GameWatcher.
 */
using Ru.Mirefen.AirhockeyVR.Analitics;
using Ru.Mirefen.AirhockeyVR.Game;
using Ru.Mirefen.AirhockeyVR.IAP;
using Ru.Mirefen.SocketMessagingV2;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class NetworkGameController : NetworkGameControllerUtilitarianLayer
    {
        /// <summary>
        /// Наш провод или провод прослойки.
        /// </summary>
        public NetworkMotionController MotionController;

        private PlayBeginsTweener playBeginsTweener;
        private Washer washer;
        private NetworkGameControllerBehaviour behaviour;

        /// <summary>
        /// The synchronizer is created and its three callbacks are hooked only here. Each later
        /// Start replaces only its game state, so these handlers serve every match played through
        /// this instance.
        /// </summary>
        public NetworkGameController(Washer washer, NetworkGameControllerBehaviour behaviour)
        {
            this.washer = washer;
            this.behaviour = behaviour;

            CurrentStatus = GameStatus.Menu;

            playBeginsTweener = PlayBeginsTweener.CreateTweener();
            playBeginsTweener.OnTweenEnd.AddListener(OnPlayBeginsTweenEnd);

            GameStateSynchronizer = new NetworkGameStateSynchronizer();
            GameStateSynchronizer.OnGuestCountChangedCallback += OnGuestCountChanged;
            GameStateSynchronizer.OnOwnerCountChangedCallback += OnOwnerCountChanged;
            GameStateSynchronizer.OnWasherOwnerChangedCallback += OnWasherOwnerChanged;
        }

        public StormHockeyConnection ConnectedWith { get; private set; }

        public void StartAsOwner(StormHockeyConnection gameWith)
        {
            this.Start(gameWith, PlayerType.Owner);
            GameWatcher.Instance.StartGame();
        }

        public void StartAsGuest(StormHockeyConnection gameWith)
        {
            this.Start(gameWith, PlayerType.Guest);
            // Only the guest sends its freshly created state right after starting; the owner
            // starts without sending.
            GameStateSynchronizer.SyncState();
            GameWatcher.Instance.StartGame();
        }

        public void StopGame()
        {
            // Stopping the synchronizer also closes the connection before the finish callback
            // runs. Status goes to Menu before the close, so the disconnect handler ignores it.
            CurrentStatus = GameStatus.Menu;
            GameStateSynchronizer.Stop();
            MotionController.StopGame();
            OnGameFinishCallback(PlayerType.Unknown);
            SendGameResult(GameResult.CompletionType.Complete);
        }

        public void PauseGame()
        {
            OnGamePauseCallback();
            CurrentStatus = GameStatus.Pause;
        }

        public void ResumeGame()
        {
            OnGameResumeCallback();
            CurrentStatus = GameStatus.Game;
        }

        public void SetMeAsWasherOwner()
        {
            GameStateSynchronizer.GameState.WasherOwner.Value = CurrentPlayerType;
            GameStateSynchronizer.SyncState();
        }

        public void GoalToMe()
        {
            // Conceding raises the rival's counter and sends the state. The local counter change
            // also fires the synchronizer's count callback, so HandleCountChanged runs here as
            // well as on the peer once it receives the state.
            IncRivalCount();
        }

        public void OnApplicationQuit()
        {
            if (ConnectedWith != null && ConnectedWith.Status == Connection.ConnectionStatus.Connected)
            {
                ConnectedWith.Close();
            }
        }

        private void SendGameResult(GameResult.CompletionType completionType)
        {
            // Counts come from the synchronizer's last game state, which Stop leaves in place, so
            // results can still be read after StopGame.
            var myCount = MyCount();
            var rivalCount = RivalCount();
            GameWatcher.Instance.SendGameResult(myCount, rivalCount, completionType);
        }

        /// <summary>
        /// Общий метод запуска игры ннезависимо от типа игрока.
        /// </summary>
        /// <param name="gameWith">Объект соединения.</param>
        /// <param name="currentPlayerType">Тип игрока.</param>
        private void Start(StormHockeyConnection gameWith, PlayerType currentPlayerType)
        {
            ConnectedWith = gameWith;
            // This subscription is removed only by the disconnect branch of the handler.
            ConnectedWith.OnStatusChanged += OnConnectedWithStatusChanged;

            // Must be set before ResetPlayersData, which reads it to assign the two player
            // records.
            CurrentPlayerType = currentPlayerType;
            ResetPlayersData();

            // Starting the synchronizer creates a new state with both counters at 0, so
            // OnCounterChanged below reports 0 and 0.
            GameStateSynchronizer.Start(gameWith);
            MotionController.StartGame(gameWith);

            OnPreGameStartCallback();
            playBeginsTweener.Show();
            // GameStarting lasts until the tween's end handler switches the status to Game.
            CurrentStatus = GameStatus.GameStarting;

            OnCounterChanged(MyCount(), RivalCount());
            FreeGameInfo.IncrementMultiplayerGamesCount();
        }

        private void OnConnectedWithStatusChanged(Connection connection)
        {
            if (connection.Status == Connection.ConnectionStatus.Disconnected)
            {
                // Unsubscribing first means this branch runs at most once per Start.
                ConnectedWith.OnStatusChanged -= OnConnectedWithStatusChanged;

                // In Menu, Pause or GameEnding a disconnect only unsubscribes. During play, the
                // player still connected is passed as winner.
                if (CurrentStatus == GameStatus.Game || CurrentStatus == GameStatus.GameStarting)
                {
                    washer.DoWasherDeathRoutine(myPlayerData.WasherPosition);
                    DoGameEnding("disconnect_with_player", CurrentPlayerType);
                    SendGameResult(GameResult.CompletionType.HardExit);
                }
            }
        }

        /// <summary>
        /// Обработчик смены владельца шайбы по сети.
        /// </summary>
        /// <param name="playerType">Тип игрока.</param>
        private void OnWasherOwnerChanged(PlayerType playerType)
        {
        }

        private void OnOwnerCountChanged(byte newOwnerCount)
        {
            // An owner counter change means the owner scored. The owner's client raises
            // OnGoalToRival, and the guest's client raises OnGoalToMe.
            HandleCountChanged(ownerGoaled: true);
            if (CurrentPlayerType == PlayerType.Owner)
            {
                OnGoalToRival();
            }
            else
            {
                OnGoalToMe();
            }
        }

        private void OnGuestCountChanged(byte newGuestCount)
        {
            HandleCountChanged(ownerGoaled: false);
            if (CurrentPlayerType == PlayerType.Owner)
            {
                OnGoalToMe();
            }
            else
            {
                OnGoalToRival();
            }
        }

        private void HandleCountChanged(bool ownerGoaled)
        {
            var myCount = MyCount();
            var rivalCount = RivalCount();

            OnCounterChanged(myCount, rivalCount);

            // The negated flag selects the side whose counter did not change. For example, an
            // owner change on the guest's client gives myPlayerData.
            washer.DoWasherDeathRoutine(GetMPDataByWhoGoaled(!ownerGoaled).WasherPosition);

            MultiPlayerData winner;

            if (CheckIfHasWinner(myCount, rivalCount, out winner))
            {
                DoGameEnding(
                    messageLocalizedKey: winner.Player == CurrentPlayerType ? "you_are_win" : "you_are_lose",
                    winner: winner.Player);
                SendGameResult(GameResult.CompletionType.Complete);
            }
        }

        private void DoGameEnding(string messageLocalizedKey, PlayerType winner)
        {
            // GameEnding is set first so that a disconnect during the ending cannot start a second
            // ending.
            CurrentStatus = GameStatus.GameEnding;
            MessagesController.Instance.Visibility = true;
            MessagesController.Instance.LocalizedKey = messageLocalizedKey;
            OnGameFinishCallback(winner);

            // The closure handed to behaviour.DoAction sets Menu before Close, so the disconnect
            // handler then only unsubscribes.
            behaviour.DoAction(() =>
            {
                CurrentStatus = GameStatus.Menu;
                MessagesController.Instance.Visibility = false;
                ConnectedWith.Close();
                OnMenuOpenCallback();
            }, 3f);
        }

        private bool CheckIfHasWinner(int myCount, int rivalCount, out MultiPlayerData winner)
        {
            // A win needs a count exactly equal to ScoreLimit, and my count is checked first. With
            // ScoreLimit 7, a score of 7:4 returns myPlayerData, while 4:6 returns false with
            // winner null.
            if (myCount == ScoreLimit)
            {
                winner = myPlayerData;
                return true;
            }

            if (rivalCount == ScoreLimit)
            {
                winner = rivalPlayerData;
                return true;
            }

            winner = null;
            return false;
        }

        private void OnPlayBeginsTweenEnd()
        {
            CurrentStatus = GameStatus.Game;
            OnGameStartCallback();
        }
    }
}
