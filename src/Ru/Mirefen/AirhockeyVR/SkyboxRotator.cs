/*
 * Spins every descendant transform around its local z axis each frame at its own speed from
 * Speeds, in degrees per second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Ru.Mirefen.AirhockeyVR
{
    public class SkyboxRotator : MonoBehaviour 
    {
        public float SpeedRange = 1.0F;
        public float[] Speeds;
        Transform[] children;

    	// Use this for initialization
    	void Start () 
        {
            List<Transform> childrenList = GetComponentsInChildren<Transform>().ToList();
            // Index 0 is this object's own Transform, so only descendants remain. Speeds needs at
            // least one entry per descendant, matched in hierarchy order.
            childrenList.RemoveAt(0);
            children = childrenList.ToArray();

    	}
    	
    	// Update is called once per frame
    	void Update () 
        {
            for (int i = 0; i < children.Length; i++)
            {
                Vector3 oldRot = children[i].localRotation.eulerAngles;
                // For example, Speeds[i] = 30 at 60 frames per second adds 0.5 degrees per frame.
                oldRot.z += Time.deltaTime * Speeds[i];
                children[i].localRotation = Quaternion.Euler(oldRot);
            }
    	}
    }
}
