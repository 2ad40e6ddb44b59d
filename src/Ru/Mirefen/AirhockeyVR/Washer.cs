using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// The puck. Its local position is in the table's frame.
    /// </summary>
    public class Washer : MonoBehaviour
    {
        /// <summary>
        /// Below this speed the puck is put to sleep.
        /// </summary>
        public float SleepVelocity = 0.01f;

        private Rigidbody washerRigidbody;

        public Vector3 RbVelocity
        {
            get { return washerRigidbody.velocity; }
            set { washerRigidbody.velocity = value; }
        }

        public void RbCheckAndSleep()
        {
            if (RbVelocity.magnitude < SleepVelocity)
            {
                washerRigidbody.Sleep();
            }
        }

        /// <summary>
        /// Puts the puck back on the table at the given table-local point, at rest.
        /// </summary>
        public void DoWasherDeathRoutine(Vector2 tableLocalPosition)
        {
            washerRigidbody.velocity = Vector3.zero;
            transform.localPosition = new Vector3(tableLocalPosition.x, transform.localPosition.y, tableLocalPosition.y);
        }

        private void Awake()
        {
            washerRigidbody = GetComponent<Rigidbody>();
        }
    }
}
