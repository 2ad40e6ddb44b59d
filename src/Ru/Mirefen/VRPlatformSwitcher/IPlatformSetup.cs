/*
 * What each platform setup must provide: attach, detach, and reaction to property changes.
 */
namespace Ru.Mirefen.VRPlatformSwitcher
{
    public interface IPlatformSetup
    {
        void Attach();
        void Detach();
        void OnPropertyChanged();
    }
}
