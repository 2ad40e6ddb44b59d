/*
 * Exposes a sphere at this object's world position with radius RadiusValue, rebuilt on every read
 * of SphereBounds. While Debug is set, it draws the sphere as a gizmo in DebugColor.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
	public class Radius : MonoBehaviour 
	{
		BoundsTool.SphereBounds sphereBounds;

		public float RadiusValue = 0.2f;
		public Color DebugColor = Color.magenta;
		public bool Debug = true;

		public BoundsTool.SphereBounds SphereBounds 
		{
			get 
			{
				sphereBounds.Position = transform.position;
				sphereBounds.Radius = RadiusValue;
				return sphereBounds;
			}
		}

		void OnDrawGizmos()
		{
			if (Debug) 
			{
				BoundsTool.DebugSphereBounds(SphereBounds, DebugColor);
			}
		}
	}
}
