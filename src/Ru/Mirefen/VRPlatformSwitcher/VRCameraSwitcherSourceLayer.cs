/*
 * Holds references to the camera rig's parts and hands them to platform setups as GameObjects,
 * together with a tracking-position flag. FindHolders fills the references by child name, from
 * TrackingSpace/CenterEyeAnchor and from VRCamera with RCamera, LCamera and VR_UI_dummyCamera.
 */
namespace Ru.Mirefen.VRPlatformSwitcher
{
    using UnityEngine;

    public class VRCameraSwitcherSourceLayer : MonoBehaviour, IGameObjectSource, IPropertySource
    {
        [SerializeField] protected Transform centerEyeAnchor;
        [SerializeField] protected Transform trackingSpace;
        [SerializeField] protected Transform vrCamera;
        [SerializeField] protected Transform rCamera;
        [SerializeField] protected Transform lCamera;
        [SerializeField] protected Transform dummyCamera;
        [SerializeField] protected bool trackingPosition;

        public GameObject Root { get { return gameObject; } }
        /// <summary>
        /// These getters dereference the serialized fields, so each field must be assigned first,
        /// either in the inspector or by FindHolders.
        /// </summary>
        public GameObject TrackingSpace { get { return trackingSpace.gameObject; } }
        public GameObject CenterEyeAnchor { get { return centerEyeAnchor.gameObject; } }
        public GameObject VRCamera { get { return vrCamera.gameObject; } }
        public GameObject RCamera { get { return rCamera.gameObject; } }
        public GameObject LCamera { get { return lCamera.gameObject; } }
        public GameObject DummyCamera { get { return dummyCamera.gameObject; } }
        public bool TrackingPosition { get { return trackingPosition; } }

        public void FindHolders()
        {
            trackingSpace = this.transform.Find("TrackingSpace");
            // Each child is looked up under its parent, so the parent must be found first.
            // Transform.Find returns null for a missing parent, and the next lookup then throws.
            centerEyeAnchor = trackingSpace.Find("CenterEyeAnchor");
            vrCamera = this.transform.Find("VRCamera");
            rCamera = vrCamera.Find("RCamera");
            lCamera = vrCamera.Find("LCamera");
            dummyCamera = vrCamera.Find("VR_UI_dummyCamera");
        }
    }
}
