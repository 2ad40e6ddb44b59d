/*
 * Holds the match data and helpers shared by the networked game controller. This covers the score
 * limit, the event delegates it raises, the two player records, and the lookups that turn "me" and
 * "rival" into the owner or guest counter of the synchronizer's state. Every counter helper reads
 * GameStateSynchronizer.GameState, which stays null until the synchronizer is started. These
 * helpers are therefore usable only once a match has begun.
 */
using System;
using Ru.Mirefen.AirhockeyVR.Game;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class NetworkGameControllerUtilitarianLayer
    {
        public int ScoreLimit = 7;

        /// <summary>
        /// Every delegate starts as an empty lambda so it can be invoked without a null check;
        /// subscribers add to it or replace it.
        /// </summary>
        public Action OnGameStartCallback = () => { };
        /// <summary>
        /// Подготовка всего к началу игры на клиенте. Позиционирование плашек, обнуление лимитов, отчет о начале игры.
        /// </summary>
        public Action OnPreGameStartCallback = () => { };
        public Action OnGamePauseCallback = () => { };
        public Action OnGameResumeCallback = () => { };
        public Action OnMenuOpenCallback = () => { };
        public Action OnGoalToMe = () => { };
        public Action OnGoalToRival = () => { };
        public Action<PlayerType> OnGameFinishCallback = type => { }; // winner player type
        /// <summary>
        /// Вызывается при принудительном выходе из игры стороны, относительно которой экспортирован этот делегат.
        /// </summary>
        public Action OnGameInterruptCallback = () => { };
        public Action<int, int> OnCounterChanged = (myCount, rivalCount) => { };
        /// <summary>
        /// Текущий игрок.
        /// </summary>
        protected MultiPlayerData myPlayerData = new MultiPlayerData
        {
            Player = PlayerType.Owner,
            PositionCalcFunc = () => RespawnPoint.PlayerRespawnPoint.Position
        };

        /// <summary>
        /// Игрок в соединении с которым происходит игра.
        /// </summary>
        protected MultiPlayerData rivalPlayerData = new MultiPlayerData
        {
            Player = PlayerType.Guest,
            PositionCalcFunc = () => RespawnPoint.BotRespawnPoint.Position
        };

        /// <summary>
        /// Текущее состояние игры на клиенте.
        /// </summary>
        public GameStatus CurrentStatus { get; protected set; }

        public PlayerType CurrentPlayerType { get; protected set; }

        public NetworkGameStateSynchronizer GameStateSynchronizer { get; protected set; }

        // СПИСОК ПРИМИТИВНО-ПОЛЕЗНЫХ ШТУК

        /// <summary>
        /// Перевод PlayerType для основной сцены.
        /// </summary>
        public Ru.Mirefen.AirhockeyVR.PlayerType ConvertPlayerType(PlayerType playerType)
        {
            // The local player's type maps to Main, and any other value, the opposite side
            // included, maps to Bot.
            return playerType == CurrentPlayerType
                ? Ru.Mirefen.AirhockeyVR.PlayerType.Main
                : Ru.Mirefen.AirhockeyVR.PlayerType.Bot;
        }

        protected void IncRivalCount()
        {
            var counter = GetCounterByNetworkPlayerType(CurrentPlayerType, getOpposite: true);
            // The increment goes through Value so that the change callback fires before the state
            // is sent.
            counter.Value++;
            GameStateSynchronizer.SyncState();
        }

        protected int MyCount()
        {
            return GetCounterByNetworkPlayerType(CurrentPlayerType).Value;
        }

        protected int RivalCount()
        {
            var counter = GetCounterByNetworkPlayerType(CurrentPlayerType, getOpposite: true);
            return counter.Value;
        }

        protected MultiPlayerData GetMPDataByWhoGoaled(bool ownerGoaled)
        {
            // The flag names the scoring side: true gives the owner's record and false the
            // guest's, with each chosen by comparing against CurrentPlayerType.
            if (ownerGoaled)
            {
                return CurrentPlayerType == PlayerType.Owner ? myPlayerData : rivalPlayerData;
            }
            return CurrentPlayerType == PlayerType.Guest ? myPlayerData : rivalPlayerData;
        }

        protected NetworkGameState.ChangeableProperty<byte> GetCounterByNetworkPlayerType(PlayerType playerType, bool getOpposite = false)
        {
            // Guest maps to GuestCount and any other type, Owner included, maps to OwnerCount;
            // getOpposite swaps them. For example, an owner with getOpposite true gets GuestCount.
            if (playerType == PlayerType.Guest)
            {
                return getOpposite == true 
                    ? GameStateSynchronizer.GameState.OwnerCount 
                    : GameStateSynchronizer.GameState.GuestCount;
            }
            return getOpposite == true 
                ? GameStateSynchronizer.GameState.GuestCount 
                : GameStateSynchronizer.GameState.OwnerCount;
        }

        protected PlayerType GetOppositePlayerType()
        {
            // Any type other than Guest, Unknown included, yields Guest.
            return CurrentPlayerType == PlayerType.Guest ? PlayerType.Owner : PlayerType.Guest;
        }

        protected void ResetPlayersData()
        {
            // Replaces the initial Owner and Guest defaults on every start so the records follow
            // CurrentPlayerType.
            myPlayerData.Player = CurrentPlayerType;
            rivalPlayerData.Player = GetOppositePlayerType();
        }

        public bool IsAmWasherOwner
        {
            get { return GameStateSynchronizer.GameState.WasherOwner.Value == CurrentPlayerType; }
        }
    }
}
