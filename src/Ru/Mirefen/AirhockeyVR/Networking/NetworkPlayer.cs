/*
 * On every FiftyFPSFixedUpdate tick in multiplayer, sends this player's position through
 * NetworkMotionController. Touching an object named Washer claims washer ownership.
 */
using Ru.Mirefen.AirhockeyVR.Game;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
	public class NetworkPlayer : MonoBehaviour 
	{
		NetworkMotionController motionController;
	
		void Start () 
		{
			motionController = NetworkMotionController.Instance;
			FiftyFPSFixedUpdate.Instance.OnTick += OnFixedUpdate;
		}

		void OnFixedUpdate(float time, float fixedDeltaTime)
		{
			if (Settings.CurrentGameType == Settings.GameType.MultiPlayer)
			{
				motionController.SendPlayerPosition(transform);
			}
		}

        void OnCollisionEnter(Collision collision)
        {
        	// This matches the exact GameObject name, so a renamed washer object no longer
        	// triggers ownership.
        	if (collision.gameObject.name == "Washer")
        	{
        		motionController.SelectWasherControl();
        	}
        }
    }
}
