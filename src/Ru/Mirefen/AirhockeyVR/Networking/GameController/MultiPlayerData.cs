using System;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking.GameController
{
    public class MultiPlayerData
    {
        public PlayerType Player;
        public Func<Vector2> PositionCalcFunc;

        /// <summary>
        /// Table-local spot where the washer is put back on this player's side.
        /// </summary>
        public Vector2 WasherPosition
        {
            get { return PositionCalcFunc(); }
        }
    }
}
