/*
 * The VR platforms a setup can target, with None for no platform.
 */
namespace Ru.Mirefen.VRPlatformSwitcher
{
    public enum VRPlatforms
    {
        None,
        GearVR,
        Cardboard,
        FibrumSDK
    }
}
