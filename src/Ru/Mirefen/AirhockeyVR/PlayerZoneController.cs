/*
 * Stores the player's zone box and corner spheres as inspector data and draws them as scene
 * gizmos, relative to the table's transform.
 */
using Ru.Mirefen.AirhockeyVR.ZoneControl;
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
    public class PlayerZoneController : IZoneController
    {
        public Color BoundGizmoColor;
        public Bounds PlayerBounds;

        public BoundsTool.SphereBounds[] Corners;
        public Color CornerGizmosColor;

        private void OnDrawGizmos()
        {
            BoundsTool.DebugBounds(PlayerBounds, BoundGizmoColor, AeroHockeyTable.Instance.transform);

            foreach (var sphere in Corners)
            {
                BoundsTool.DebugSphereBounds(sphere, CornerGizmosColor, AeroHockeyTable.Instance.transform);
            }
        }
    }
}
