/*
 * Marks a paddle object with its side and its Radius component.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// A paddle.
    /// </summary>
    public class Byte : MonoBehaviour
    {
        public PlayerType TypeOfPlayer;
        public Radius Radius;
    }
}
