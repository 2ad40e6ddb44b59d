/*
 * Each frame after Update, copies Target's local rotation onto this object, and does nothing while
 * no Target is set.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class FibrumTrackingSpaceFixer : MonoBehaviour
    {
        public Transform Target;

        private void LateUpdate()
        {
            if (Target == null)
            {
                return;
            }

            this.transform.localRotation = Target.localRotation;

        }
    }
}
