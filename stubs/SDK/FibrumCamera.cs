// Stand-in for the Fibrum SDK's camera components that FibrumSetup attaches: VRCamera, ChangeCameraEye,
// NewLensCorrection (stand-in written for this project, not Fibrum's code). They hold their settings;
// no stereo rendering or lens correction happens.
using UnityEngine;

public class VRCamera : MonoBehaviour {
	public float distanceBetweenEyes;
	public float mouseSensitivity;
}

public class ChangeCameraEye : MonoBehaviour {
}

public class NewLensCorrection : MonoBehaviour {
	public Shader LensCorrectionShader;
	public float strengthX;
	public float strengthY;
}
