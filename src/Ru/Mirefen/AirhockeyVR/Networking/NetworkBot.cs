/*
 * Moves this object to the rival positions received by the motion controller, in multiplayer games
 * only.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Networking
{
    public class NetworkBot : MonoBehaviour
    {
        private NetworkMotionController motionController;
        private Rigidbody botRigidBody;

        private void Start()
        {
            botRigidBody = GetComponent<Rigidbody>();
            motionController = NetworkMotionController.Instance;
            motionController.OnReceivePlayerPosition += MovePosition;
        }

        private void OnDestroy()
        {
            // Unsubscribes so the singleton stops calling into a destroyed object.
            if (motionController != null) motionController.OnReceivePlayerPosition -= MovePosition;
        }

        private void MovePosition(Vector2 position)
        {
            if (Settings.CurrentGameType == Settings.GameType.MultiPlayer)
            {
                botRigidBody.velocity = Vector3.zero;
                // Negating both axes mirrors the position through the table's local origin, with
                // the 2D y becoming local z. For example, (0.2, 0.5) becomes (-0.2, 0, -0.5)
                // before TransformPoint.
                var receivedPosition = new Vector3(-position.x, 0, -position.y);
                var worldPosition = AeroHockeyTable.Instance.transform.TransformPoint(receivedPosition);
                // The world height is then overwritten with a fixed value, whatever the table
                // transform gives.
                worldPosition.y = 1.009f;
                transform.position = worldPosition;
            }
        }
    }
}
