/*
 * Turns the rig into a side-by-side stereo camera pair and undoes it again. Attach builds right
 * and left eye cameras with lens correction, a black background camera, and a VRCamera on the root
 * that the tracking space follows. Detach removes the same components and turns the center eye
 * camera back on. Components go through AttachUtility, so attaching twice reuses them instead of
 * adding copies.
 */
using UnityEngine;

namespace Ru.Mirefen.VRPlatformSwitcher
{
    public class FibrumSetup : DefaultSetup
    {
        private Shader lensCorrectionShader;

        public FibrumSetup(IGameObjectSource gameObjectSource,
            IPropertySource propertySource)
            : base(gameObjectSource, propertySource)
        {
            // Looked up once for each setup. Shader.Find returns null when the shader is not in
            // the build, and that null would then reach every lens correction.
            lensCorrectionShader = Shader.Find("Fibrum/LensCorrection");
        }

        public override void Attach()
        {
            this.SetupCamera(GameObjectSource.RCamera, true);
            this.SetupCamera(GameObjectSource.LCamera, false);
            this.SetupDummyCamera();
            this.SetupRootVRCamera();
        }

        /// <summary>
        /// Removes each component that Attach added, so another setup can take over the same
        /// objects.
        /// </summary>
        public override void Detach()
        {
            this.ResetCamera(GameObjectSource.LCamera);
            this.ResetCamera(GameObjectSource.RCamera);
            this.ResetDummyCamera();
            this.ResetRootVRCamera();
        }

    #region private methods
        private void ResetCamera(GameObject target)
        {
            AttachUtility.DetachComponent<Camera>(target);
            AttachUtility.DetachComponent<ChangeCameraEye>(target);
            AttachUtility.DetachComponent<NewLensCorrection>(target);
        }

        private void SetupCamera(GameObject target, bool isRightCamera)
        {
            SetupCameraComponent(target, isRightCamera);
            AttachUtility.AttachComponent<ChangeCameraEye>(target);
            SetupLensCorrection(target);
        }

        private void SetupRootVRCamera()
        {
            VRCamera vrCamera = AttachUtility.AttachComponent<VRCamera>(GameObjectSource.Root);
            vrCamera.distanceBetweenEyes = 0.2f;
            vrCamera.mouseSensitivity = 5f;
            // The center eye camera is off while the eye pair renders, and ResetRootVRCamera turns
            // it back on.
            GameObjectSource.CenterEyeAnchor.GetComponent<Camera>().enabled = false;
            FibrumTrackingSpaceFixer fibrumTrackingSpaceFixer = AttachUtility.AttachComponent<FibrumTrackingSpaceFixer>(GameObjectSource.TrackingSpace);
            // FibrumTrackingSpaceFixer copies this transform's local rotation into the tracking
            // space every LateUpdate.
            fibrumTrackingSpaceFixer.Target = GameObjectSource.VRCamera.transform;
        }

        private void ResetRootVRCamera()
        {
            AttachUtility.DetachComponent<VRCamera>(GameObjectSource.Root);
            GameObjectSource.CenterEyeAnchor.GetComponent<Camera>().enabled = true;
            AttachUtility.DetachComponent<FibrumTrackingSpaceFixer>(GameObjectSource.TrackingSpace);
        }

        private void SetupDummyCamera()
        {
            Camera dummyCamera = AttachUtility.AttachComponent<Camera>(GameObjectSource.DummyCamera);
            // Depth -100 makes this camera draw before the eye cameras at -1. An empty culling
            // mask means it only clears the screen to black.
            dummyCamera.depth = -100f;
            dummyCamera.clearFlags = CameraClearFlags.SolidColor;
            dummyCamera.cullingMask = 0;
            dummyCamera.backgroundColor = Color.black;
        }

        private void ResetDummyCamera()
        {
            AttachUtility.DetachComponent<Camera>(GameObjectSource.DummyCamera);
        }

        private void SetupCameraComponent(GameObject target, bool isRight)
        {
            Camera cameraComponent = AttachUtility.AttachComponent<Camera>(target);
            // Each eye sits 0.1 to one side of the parent, so the eyes are 0.2 apart, the same
            // value set on VRCamera's distanceBetweenEyes.
            cameraComponent.transform.localPosition = isRight ?
                new Vector3(0.1f, 0, 0) : new Vector3(-0.1f, 0, 0);
            cameraComponent.fieldOfView = 80f;
            // Each eye gets half the viewport at full height: the right eye covers x from 0.5 to
            // 1, the left eye from 0 to 0.5.
            cameraComponent.rect = new Rect(isRight ? 0.5f : 0f, 0f, 0.5f, 1f);
            cameraComponent.depth = -1f;
            cameraComponent.nearClipPlane = 0.1f;
        }

        private void SetupLensCorrection(GameObject target)
        {
            NewLensCorrection lensCorrection = AttachUtility.AttachComponent<NewLensCorrection>(target);
            lensCorrection.LensCorrectionShader = this.lensCorrectionShader;
            lensCorrection.strengthX = 0.7f;
            lensCorrection.strengthY = 0.7f;
        }

    #endregion
    }
}
