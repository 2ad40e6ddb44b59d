/*
 * Starts a game by setting IsOwnerStartedGame in the shared state, then raising the sync event and
 * syncing.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class LocalServer: BaseServerImpl
	{
		public LocalServer()
		{
		}

		public override void StartGame()
		{
			Debug.Log("LocalServer StartGame");
			CurrentGameState.IsOwnerStartedGame = true;
			ProvokeOnGameStateSyncEvent();
			SyncCurrentGameState();
		}
	}
}
