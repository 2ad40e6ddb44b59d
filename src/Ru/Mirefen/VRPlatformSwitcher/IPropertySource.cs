/*
 * Supplies setups with a setting they read: whether position tracking is on.
 */
namespace Ru.Mirefen.VRPlatformSwitcher
{
    public interface IPropertySource
    {
        bool TrackingPosition { get; }
    }
}
