/*
 * Cardboard platform setup: Attach attaches a CardboardResolutionSetter to the rig's Root through
 * AttachUtility, and Detach detaches it. The sources go unchanged to DefaultSetup.
 */
namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class CardboardSetup : DefaultSetup
    {
        public CardboardSetup(IGameObjectSource gameObjectSource, IPropertySource propertySource)
            : base(gameObjectSource, propertySource)
        {
        }

        public override void Attach()
        {
            AttachUtility.AttachComponent<CardboardResolutionSetter>(GameObjectSource.Root);
        }

        public override void Detach()
        {
            AttachUtility.DetachComponent<CardboardResolutionSetter>(GameObjectSource.Root);
        }
    }
}
