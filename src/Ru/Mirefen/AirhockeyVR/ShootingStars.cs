/*
 * Plays the attached particle system only while the effect level is High, and rechecks whenever
 * that setting changes.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR
{
	public class ShootingStars : MonoBehaviour 
	{
		ParticleSystem particles;

		bool isParticlesPlaying;
		// Use this for initialization
		void Start () 
		{
			particles = GetComponent<ParticleSystem>();
			Settings.OnEffectLevelChange.AddListener(CheckEmission);
			CheckEmission();
		}

		void OnDestroy()
		{
			// The event is static, so without this a destroyed instance would stay registered.
			Settings.OnEffectLevelChange.RemoveListener(CheckEmission);
		}

		void CheckEmission()
		{
			isParticlesPlaying = Settings.CurrentEffectLevel == Settings.EffectLevel.High;
			if (isParticlesPlaying)
			{			
				particles.Play();
			}
			else
			{
				particles.Stop();
			}
		}
	}
}
