/*
 * Gives platform setups the rig's GameObjects by role: root, tracking space, center eye anchor and
 * several cameras.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public interface IGameObjectSource
    {
        GameObject Root { get; }
        GameObject TrackingSpace { get; }
        GameObject CenterEyeAnchor { get; }
        GameObject VRCamera { get; }
        GameObject RCamera { get; }
        GameObject LCamera { get; }
        GameObject DummyCamera { get; }
    }
}
