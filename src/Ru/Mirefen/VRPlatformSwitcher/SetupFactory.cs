/*
 * Builds a new setup instance on every call, chosen by platform. A platform without its own case
 * gets a DefaultSetup, whose Attach, Detach and property handling do nothing.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class SetupFactory
    {
        public static IPlatformSetup GetSetup(VRPlatforms platform,
            IGameObjectSource gameObjectSource, IPropertySource propertySource)
        {
            switch (platform)
            {
                case VRPlatforms.Cardboard:
                    return new CardboardSetup(gameObjectSource, propertySource);
                case VRPlatforms.FibrumSDK:
                    return new FibrumSetup(gameObjectSource, propertySource);
                case VRPlatforms.GearVR:
                    return new GearVRSetup(gameObjectSource, propertySource);
                default:
                    return new DefaultSetup(gameObjectSource, propertySource);
            }
        }
    }
}
