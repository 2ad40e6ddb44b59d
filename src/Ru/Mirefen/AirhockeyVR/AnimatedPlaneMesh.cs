/*
 * Wraps one child mesh so AnimatedPlane can read its triangles and vertex count and write
 * per-vertex colors into it.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class AnimatedPlaneMesh : MonoBehaviour
    {
        public Mesh CurrentMesh { get; private set; }

        public void SetColors(Color[] colors)
        {
            CurrentMesh.colors = colors;
        }

        void Awake()
        {
            CurrentMesh = this.GetComponent<MeshFilter>().mesh;
        }
    }
}
