/*
 * Adds platform switching to the source layer. SetPlatform detaches the current setup before it
 * builds and attaches the new one, and passes itself as both the object source and the property
 * source.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class VRCameraSwitcherSetupLayer : VRCameraSwitcherSourceLayer
    {
        [SerializeField] private VRPlatforms targetPlatform;

        /// <summary>
        /// Null until the first SetPlatform call, so property changes before then are ignored.
        /// </summary>
        private IPlatformSetup currentSetup;

        public VRPlatforms TargetPlatform
        {
            get { return targetPlatform; }
        }

        public void SetPlatform(VRPlatforms platform)
        {
            if (currentSetup != null)
            {
                currentSetup.Detach();
            }
            currentSetup = SetupFactory.GetSetup(platform, this, this);
            currentSetup.Attach();
        }

        public void OnPropertyChanged()
        {
            if (currentSetup != null)
            {
                currentSetup.OnPropertyChanged();
            }
        }
    }
}
