/*
 * GearVR platform setup: Attach gets a Camera on the rig's CenterEyeAnchor through AttachUtility
 * and enables it. Detach is inherited from DefaultSetup.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class GearVRSetup : DefaultSetup
    {
        public GearVRSetup(IGameObjectSource gameObjectSource, IPropertySource propertySource)
            : base(gameObjectSource, propertySource)
        {
        }

        /// <summary>
        /// GearVR draws through the rig's CenterEyeAnchor camera.
        /// </summary>
        public override void Attach()
        {
            AttachUtility.AttachComponent<Camera>(GameObjectSource.CenterEyeAnchor).enabled = true;
        }
    }
}
