/*
 * The base platform setup. It stores the object and property sources and does nothing on Attach,
 * Detach or property change. Subclasses override only the steps they need.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class DefaultSetup : IPlatformSetup
    {
        public DefaultSetup(IGameObjectSource gameObjectSource, IPropertySource propertySource)
        {
            this.GameObjectSource = gameObjectSource;
            this.PropertySource = propertySource;
        }

        protected IGameObjectSource GameObjectSource { get; set; }
        protected IPropertySource PropertySource { get; set; }

        public virtual void Attach() { }
        public virtual void Detach() { }
        public virtual void OnPropertyChanged() { }
    }
}
