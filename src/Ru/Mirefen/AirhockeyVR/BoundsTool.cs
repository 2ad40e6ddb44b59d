/*
 * Sphere tests, plus gizmo drawing for bounds whose centre is given in a root transform's local
 * space.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class BoundsTool
    {
        [System.Serializable]
        public struct SphereBounds
        {
            public Vector3 Position;
            public float Radius;

            public bool Intersect(SphereBounds other)
            {
                // The test is strict, so spheres that just touch do not intersect: radii 1 and 2
                // with centres 3 apart give false.
                return Vector3.Distance(Position, other.Position) < Radius + other.Radius;
            }

            public bool Contains(Vector3 point)
            {
                // Unlike Intersect, a point exactly on the surface counts as inside.
                return Vector3.Distance(Position, point) <= Radius;
            }
        }

        /// <summary>
        /// Moves a sphere given in root's local space into world space.
        /// </summary>
        public static SphereBounds LocalSphereBoundsToGlobal(SphereBounds local, Transform root)
        {
            return new SphereBounds
            {
                Position = root.TransformPoint(local.Position),
                Radius = local.Radius
            };
        }

        public static void DebugBounds(Bounds bounds, Color color, Transform root)
        {
            Gizmos.color = color;
            // Only the centre moves into world space; the size is drawn unscaled and unrotated.
            Gizmos.DrawWireCube(root.TransformPoint(bounds.center), bounds.size);
        }

        public static void DebugSphereBounds(SphereBounds sphere, Color color, Transform root = null)
        {
            Gizmos.color = color;
            // Without a root, the position is taken as already in world space.
            Gizmos.DrawWireSphere(root != null ? root.TransformPoint(sphere.Position) : sphere.Position, sphere.Radius);
        }
    }
}
