/*
 * Server subclass whose methods set who holds the washer in CurrentGameState, then raise the sync
 * event and push the state out.
 */
namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class BaseServerImpl:Server
	{
		/// <summary>
		/// Empty by default; LocalServer overrides it.
		/// </summary>
		public virtual void StartGame()
		{
		}

		public void SwitchWasherOwner(Player newWasherOwner)
		{
			CurrentGameState.WasherOwner = newWasherOwner;
			ProvokeOnGameStateSyncEvent();
			SyncCurrentGameState();
		}

		public void SetOwnerAsWasherOwner()
		{
			CurrentGameState.WasherOwner = Player.Owner;
			ProvokeOnGameStateSyncEvent();
			SyncCurrentGameState();
		}
		public void SetGuestAsWasherOwner()
		{
			CurrentGameState.WasherOwner = Player.Guest;
			ProvokeOnGameStateSyncEvent();
			SyncCurrentGameState();
		}
	}
}
