/*
 * Bridges the scene and a StormHockeyConnection for position sync. Outgoing calls flatten player
 * and washer transforms to x/z vectors and send them only while a connection is set. Incoming
 * connection events are forwarded to the three public Action fields, which other components
 * subscribe to. StartGame stores the connection and subscribes, StopGame unsubscribes and clears
 * it, and Awake publishes the component as the static Instance.
 */
using Ru.Mirefen.AirhockeyVR.Networking.GameController;
using Ru.Mirefen.SocketMessagingV2;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class NetworkMotionController : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, so the last instance to wake wins.
		/// </summary>
		public static NetworkMotionController Instance { get; private set; }
		public NetworkGameControllerBehaviour GameController;
		public StormHockeyConnection Connection { get; private set; }

		public bool IsAmWasherOwner {
			get {
				return GameController.GameController.IsAmWasherOwner;
			}
		}

		/// <summary>
		/// These start as empty lambdas so the forwarding callbacks can invoke them when nothing
		/// has subscribed.
		/// </summary>
		public System.Action<Vector2> OnReceivePlayerPosition = (playerPosition) => { };
		public System.Action<Vector2> OnReceiveWasherPosition = (washerPosition) => { };
		public System.Action<Vector2, Vector2> OnReceiveWasherPositionAndVelocity = (washerPosition, washerVelocity) => { };

		public void SendPlayerPosition(Transform player)
		{
			if (Connection != null)
			{
				// The player position is taken relative to the table transform, and its x and z
				// become the sent vector, so the remote side gets table-space coordinates rather
				// than world ones.
				var playerPosition = AeroHockeyTable.Instance.transform.InverseTransformPoint(player.position);
				Connection.SendPlayerPosition(new Vector2(playerPosition.x, playerPosition.z));
			}
		}

		public void SendWasherPosition(Transform washer)
		{
			if (Connection != null)
			{
				// The washer uses its localPosition, so its coordinates are relative to its own
				// parent, not to AeroHockeyTable.
				var position = washer.localPosition;
				Connection.SendWasherPosition(new Vector2(position.x, position.z));
			}
		}

		public void SendWasherPositionAndVelocity(Washer washer)
		{
			if (Connection != null)
			{
                var position = washer.transform.localPosition;
                var velocity = washer.RbVelocity;
				Connection.SendWasherPositionAndVelocity(new Vector2(position.x, position.z), new Vector2(velocity.x, velocity.z));
			}
		}

		public void SelectWasherControl()
		{
			if (Connection != null)
			{
				GameController.GameController.SetMeAsWasherOwner();
			}
		}

		public void StartGame(StormHockeyConnection gameWith)
		{
			Connection = gameWith;
			SubscribeToConnection();
		}

		/// <summary>
		/// Call this only after StartGame, because ReleaseConnection reads Connection's events
		/// before the field is cleared.
		/// </summary>
		public void StopGame()
		{
			ReleaseConnection();
			Connection = null;
		}

		void Awake()
		{
			Instance = this;
		}

		void SubscribeToConnection()
		{
			Connection.OnReceivePlayerPosition += OnReceivePlayerPositionCallback;
			Connection.OnReceiveWasherPosition += OnReceiveWasherPositionCallback;
			Connection.OnReceiveWasherPositionAndVelocity += OnReceiveWasherPositionAndVelocityCallback;
		}

		void ReleaseConnection()
		{
			Connection.OnReceivePlayerPosition -= OnReceivePlayerPositionCallback;
			Connection.OnReceiveWasherPosition -= OnReceiveWasherPositionCallback;
			Connection.OnReceiveWasherPositionAndVelocity -= OnReceiveWasherPositionAndVelocityCallback;
		}

		/// <summary>
		/// The sending Connection argument is dropped, so listeners only see the vectors.
		/// </summary>
		void OnReceiveWasherPositionAndVelocityCallback(Vector2 position, Vector2 velocity, Connection connection)
		{
			OnReceiveWasherPositionAndVelocity(position, velocity);
		}

		void OnReceivePlayerPositionCallback(Vector2 playerPosition, Connection connection)
		{
			OnReceivePlayerPosition(playerPosition);
		}

		void OnReceiveWasherPositionCallback(Vector2 washerPosition, Connection connection)
		{
			OnReceiveWasherPosition(washerPosition);
		}
	}
}
