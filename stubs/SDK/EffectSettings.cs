// Stand-in for the effects pack's EffectSettings component (stand-in written for this project, not the
// pack's code). It holds the target the effect flies to.
using UnityEngine;

public class EffectSettings : MonoBehaviour {
	public GameObject Target;
}
