/*
 * Moves an object in random wandering steps inside a horizontal circle around its start position.
 * It moves on ThirtyFPSTween ticks and only while the effect level is High, which is also when its
 * child particle systems play.
 */
using UnityEngine;

namespace Ru.Mirefen.AirhockeyVR.Whirlwinds
{
	public class Whirlwind : MonoBehaviour
	{
		public float Radius = 5f;

		public float Speed = 1f;

		private Vector3 startPosition;

		/// <summary>
		/// A point on a flat disk around startPosition, at the same height.
		/// </summary>
		private Vector3 destination;

		private ParticleSystem[] particles;
		private bool isParticlesPlaying;

		private void Start()
		{
			this.startPosition = this.transform.position;
			this.destination = this.GenerateDestination();
			particles = this.GetComponentsInChildren<ParticleSystem>();

			// Calls the handler once after subscribing, so the current effect level takes effect
			// immediately. OnDestroy removes both subscriptions.
			Settings.OnEffectLevelChange.AddListener(this.CheckEffectSettings);
			this.CheckEffectSettings();

			ThirtyFPSTween.Instance.OnTick += this.Move;
		}

		private void OnDestroy()
		{
			Settings.OnEffectLevelChange.RemoveListener(this.CheckEffectSettings);
			ThirtyFPSTween.Instance.OnTick -= this.Move;
		}

		private void CheckEffectSettings()
		{
			this.isParticlesPlaying = Settings.CurrentEffectLevel == Settings.EffectLevel.High;
			foreach (var p in this.particles)
			{
				if (this.isParticlesPlaying)
				{
					p.Play();
				}
				else
				{
					p.Stop();
				}
			}
		}

		private void Move(float time, float deltaTime)
		{
			// Below the High level the whirlwind stays still as well as hiding its particles.
			if (!this.isParticlesPlaying)
			{
				return;
			}
			Vector3 direction = this.destination - this.transform.position;
			// Example: with Speed 1 and a tick of 1/30 s, each step covers about 0.033 units.
			// Coming within 0.1 of the target picks a new one.
			this.transform.position += direction.normalized * deltaTime * Speed;
			if (Vector3.Distance(this.transform.position, this.destination) < 0.1f)
			{
				this.destination = this.GenerateDestination();
			}
		}

		private Vector3 GenerateDestination()
		{
			// Picks a point inside the unit disk and scales it by Radius, mapping the 2D x and y
			// onto world x and z.
			Vector2 rand = Random.insideUnitCircle * this.Radius;
			Vector3 randomPos = new Vector3(rand.x, 0, rand.y);
			return this.startPosition + randomPos;
		}

		private void OnDrawGizmos()
		{
			// During play the circle stays centred on the fixed start point. In the editor it
			// follows the object's current position.
			Gizmos.DrawWireSphere(Application.isPlaying ? this.startPosition : this.transform.position, this.Radius);
			Gizmos.DrawWireCube(this.destination, Vector3.one * 0.25f);
		}
	}
}
