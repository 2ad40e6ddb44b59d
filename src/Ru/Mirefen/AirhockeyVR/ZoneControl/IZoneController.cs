/*
 * Empty MonoBehaviour base shared by the player and bot zone controllers.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.ZoneControl
{
	public class IZoneController : MonoBehaviour
	{
		
	}
}
