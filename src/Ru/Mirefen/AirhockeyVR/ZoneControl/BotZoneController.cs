/*
 * Holds the bot side's three box zones and its corner spheres as inspector data. CheckIfInCorner
 * tests a position against the corners, each placed relative to the table's transform.
 * OnDrawGizmos draws all of these, but only when DrawDebugGizmos is set.
 */
using UnityEngine;

using Ru.Mirefen.AirhockeyVR;

namespace Ru.Mirefen.AirhockeyVR.ZoneControl
{
	/// <summary>
	/// Bot zone controller.
	/// </summary>
	public class BotZoneController : IZoneController
	{
		public Bounds BotHalfZone;
		public Bounds BotOuterZone;
		public Bounds BotInnerZone;
		public BoundsTool.SphereBounds[] Corners;

	    public Color BotHalfZoneDebugColor;
		public Color BotOuterZoneDebugColor;
		public Color BotInnerZoneDebugColor;
		public Color CornersDebugColor = Color.magenta;

		public bool DrawDebugGizmos;

	    /// <summary>
	    /// Corners are tested in array order, and the first one containing the position wins. The
	    /// returned sphere is the converted one from LocalSphereBoundsToGlobal, not the stored one.
	    /// On no match the result is a default SphereBounds with false.
	    /// </summary>
	    public bool CheckIfInCorner(Vector3 position, out BoundsTool.SphereBounds result)
	    {
	        foreach (var corner in Corners)
	        {
	            var checkResult = BoundsTool.LocalSphereBoundsToGlobal(corner, AeroHockeyTable.Instance.transform);
	            if (checkResult.Contains(position))
	            {
	                result = checkResult;
                    return true;
	            }
	        }
	        result = new BoundsTool.SphereBounds();
	        return false;
	    }

		private void OnDrawGizmos()
		{
			if (this.DrawDebugGizmos)
			{
				Transform rootTransform = AeroHockeyTable.Instance.transform;

				BoundsTool.DebugBounds(this.BotHalfZone, this.BotHalfZoneDebugColor, rootTransform);
				BoundsTool.DebugBounds(this.BotOuterZone, this.BotOuterZoneDebugColor, rootTransform);
				BoundsTool.DebugBounds(this.BotInnerZone, this.BotInnerZoneDebugColor, rootTransform);
				// Unlike the boxes, the corner array may be null, so it is checked before drawing.
				if (this.Corners != null)
				{
					foreach(var sphere in this.Corners)
					{
						BoundsTool.DebugSphereBounds(sphere, this.CornersDebugColor, rootTransform);
					}
				}
			}
		}
	}
}
