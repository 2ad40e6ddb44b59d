/*
 * Marks the guest as started and raises the local state events, including game start if the owner
 * is also ready. It then sends the state out through the client.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class RemoteServer : BaseServerImpl
    {

        public override void StartGame()
        {
            Debug.Log("RemoteServer StartGame");
            CurrentGameState.IsGuestStartedGame = true;
            ProvokeOnGameStateSyncEvent();
            SyncCurrentGameState();
        }
    }
}
