/*
 * Keeps the washer in step between two networked players on each tick in multiplayer. The owning
 * side sends position and velocity, while the other side applies received values mirrored through
 * the table origin and toggles player-washer collisions by the washer's z. While the status is not
 * Game, the washer body is only checked for sleep.
 */
using Ru.Mirefen.AirhockeyVR.Game;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class NetworkWasher : MonoBehaviour 
	{
		Washer washer;
		Transform washerTransform;
		NetworkMotionController motionController;

		int washerLayer;
		int playerLayer;

		/// <summary>
		/// Despite its name this changes no Rigidbody. It reads and sets whether the Washer and
		/// Player layers ignore each other in the global physics collision matrix.
		/// </summary>
		bool IsWasherKinematic 
		{
			get 
			{
				return Physics.GetIgnoreLayerCollision(washerLayer, playerLayer);
			}
			set 
			{
				Physics.IgnoreLayerCollision(washerLayer, playerLayer, value);
			}
		}



		void Start () 
		{
			washer = FindObjectOfType<Washer>();
			washerTransform = washer.transform;
			motionController = NetworkMotionController.Instance;
			motionController.OnReceiveWasherPosition += OnReceiveWasherPosition;
			motionController.OnReceiveWasherPositionAndVelocity += OnReceiveWasherPositionAndVelocity;
			FiftyFPSFixedUpdate.Instance.OnTick += OnFixedUpdate;
			washerLayer = LayerMask.NameToLayer("Washer");
			playerLayer = LayerMask.NameToLayer("Player");
		}

		void OnFixedUpdate(float time, float fixedDeltaTime)
		{
			if (Settings.CurrentGameType == Settings.GameType.MultiPlayer)
			{
				if (IsGameStarted())
				{
					if (motionController.IsAmWasherOwner)
					{
						motionController.SendWasherPositionAndVelocity(washer);

				        // Collisions are re-enabled only when they are currently ignored, which
				        // avoids a write on every tick.
				        if (IsWasherKinematic)
				        {
				            IsWasherKinematic = false;
				        }
			    	}
			    	else
			    	{
				        // Non-owners ignore player hits while the washer's local z is positive,
				        // and collide again once it is zero or below.
				        IsWasherKinematic = washerTransform.localPosition.z > 0;
			    	}
			    }
				else
				{
					washer.RbCheckAndSleep();
				}
			}
		}

		void OnReceiveWasherPosition(Vector2 position)
		{
			if (IsGameStarted() && Settings.CurrentGameType == Settings.GameType.MultiPlayer && !motionController.IsAmWasherOwner)
			{
				// Negating x and z mirrors the remote frame. For example, received (0.2, -0.5)
				// becomes local (-0.2, 0.83, 0.5), with the height fixed at 0.83.
				Vector3 newPosition = new Vector3(-position.x, 0.83f, -position.y);
				washer.transform.localPosition = newPosition;
			}
		}

		void OnReceiveWasherPositionAndVelocity(Vector2 position, Vector2 velocity)
		{
			if (IsGameStarted() && Settings.CurrentGameType == Settings.GameType.MultiPlayer && !motionController.IsAmWasherOwner)
			{
				Vector3 newPosition = new Vector3(-position.x, 0.83f, -position.y);
				washer.transform.localPosition = newPosition;
				// Velocity x and z are mirrored the same way, and the body's current vertical
				// velocity is kept.
				washer.RbVelocity = new Vector3(-velocity.x, washer.RbVelocity.y, -velocity.y);
			}
		}

        private bool IsGameStarted()
        {
            return motionController.GameController.GameController.CurrentStatus == Game.GameStatus.Game;
        }
	}
}
