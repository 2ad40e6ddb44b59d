/*
 * Adds a network-aware entry to the on-screen logger: a Unity networking error code is logged by
 * its enum name, and only when it isn't Ok.
 */
using UnityEngine;
using UnityEngine.Networking;
using Ru.Mirefen.Tools;

namespace Ru.Mirefen.SocketMessaging.Tools
{
    public class NetworkLogger : ScreenOverlayLogger
    {
        public void LogNetworkError(byte error, string message = null)
        {
            if (error != (byte)NetworkError.Ok)
            {
                Log("Error: " + (NetworkError)error + " - message : " + message);
            }
        }
    }
}
