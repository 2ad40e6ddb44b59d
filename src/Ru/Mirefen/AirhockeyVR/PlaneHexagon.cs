/*
 * Tints the object's material with ActiveColor while a collider carrying a Washer is inside its
 * trigger, and with InactiveColor otherwise.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
	public class PlaneHexagon : MonoBehaviour {

		private Material hexagonMaterial;
		public Color ActiveColor = Color.red;
		public Color InactiveColor = Color.blue;

		// Use this for initialization
		void Start ()
		{
			// Renderer.material gives this renderer its own material instance, so the tint does
			// not affect other objects sharing the material.
			hexagonMaterial = GetComponent<Renderer>().material;
			hexagonMaterial.color = InactiveColor;
		}

		void OnTriggerEnter (Collider other)
		{
			Washer washer = other.GetComponent<Washer>();
			if (washer) 
			{
				hexagonMaterial.color = ActiveColor;
			}
		}

		void OnTriggerExit (Collider other)
		{
			Washer washer = other.GetComponent<Washer>();
			if (washer) 
			{
				hexagonMaterial.color = InactiveColor;
			}
		}
	}
}
