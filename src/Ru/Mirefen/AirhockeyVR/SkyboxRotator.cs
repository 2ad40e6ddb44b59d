using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Ru.Mirefen.AirhockeyVR
{
    /// <summary>
    /// Spins each child about its local z, at the speed with the same index.
    /// </summary>
    public class SkyboxRotator : MonoBehaviour 
    {
        public float SpeedRange = 1.0F;
        public float[] Speeds;
        Transform[] childrens;

    	// Use this for initialization
    	void Start () 
        {
            List<Transform> childrenList = GetComponentsInChildren<Transform>().ToList();
            // GetComponentsInChildren includes this transform first; removing it leaves only
            // descendants.
            childrenList.RemoveAt(0);
            childrens = childrenList.ToArray();

    	}
    	
    	// Update is called once per frame
    	void Update () 
        {
            for (int i = 0; i < childrens.Length; i++)
            {
                Vector3 oldRot = childrens[i].localRotation.eulerAngles;
                // Speeds needs one entry per descendant, or Update throws; speeds are in degrees
                // per second.
                oldRot.z += Time.deltaTime * Speeds[i];
                childrens[i].localRotation = Quaternion.Euler(oldRot);
            }
    	}
    }
}
