/*
 * Provides respawn positions on the table. Static accessors lazily find the Player1 and Player2
 * points in the scene. Position returns a Player2 point's local x and z unchanged; any other point
 * whose matching Byte sphere overlaps its own is pushed left from the stored origin until the two
 * are clear.
 */
using UnityEngine;
using System.Linq;

namespace Ru.Mirefen.AirhockeyVR
{
	public class RespawnPoint : MonoBehaviour
	{
		public PlayerType TypeOfPlayer;
		public Radius Radius;
		static RespawnPoint botRespawnPoint;
		static RespawnPoint playerRespawnPoint;

		public static RespawnPoint BotRespawnPoint
		{
			get
			{
				if (botRespawnPoint == null)
				{
					InitRespawnPoint();
				}
				return botRespawnPoint;
			}
		}

		public static RespawnPoint PlayerRespawnPoint
		{
			get
			{
				if (playerRespawnPoint == null)
				{
					InitRespawnPoint();
				}
				return playerRespawnPoint;
			}
		}

		Byte targetByte;

		public Vector2 Position { get { return CalculatePosition(); } }

		Vector3 center;

		/// <summary>
		/// Scans all RespawnPoints, and if several share a type the last one found wins. A type
		/// with no point stays null, so its accessor rescans on every read.
		/// </summary>
		static void InitRespawnPoint()
		{
			var all = GameObject.FindObjectsOfType<RespawnPoint>();
			foreach (var item in all)
			{
				if (item.TypeOfPlayer == PlayerType.Player1)
				{
					playerRespawnPoint = item;
				}
				if (item.TypeOfPlayer == PlayerType.Player2)
				{
					botRespawnPoint = item;
				}
			}
		}

		Vector2 CalculatePosition()
		{
			if (TypeOfPlayer == PlayerType.Player2)
			{
				return Default();
			}
			return Player();
		}

		Vector2 Default()
		{
			return new Vector2(transform.localPosition.x, transform.localPosition.z);
		}

		Vector2 Player()
		{					
			if (targetByte)
			{
				BoundsTool.SphereBounds sphereA = new BoundsTool.SphereBounds()
				{
					Position = transform.position,
					Radius = Radius.RadiusValue
				};

				BoundsTool.SphereBounds sphereB = new BoundsTool.SphereBounds()
				{
					Position = targetByte.transform.position,
					Radius = targetByte.Radius.RadiusValue
				};

				if (sphereB.Intersect(sphereA))
				{
					BoundsTool.SphereBounds sphereC = new BoundsTool.SphereBounds()
					{
						Position = center,
						Radius = Radius.RadiusValue * 1.8F
					};

					// The search starts one enlarged radius left of the stored origin. With
					// RadiusValue 0.2 the search sphere has radius 0.36 and starts at x -0.36,
					// then steps by 0.1 to -0.46, -0.56 and so on until it no longer meets the
					// Byte's sphere.
					sphereC.Position -= new Vector3(Radius.RadiusValue * 1.8F, 0, 0);

					while (sphereB.Intersect(sphereC))
					{
						sphereC.Position -= new Vector3(0.1F, 0, 0);
					}

					var result = transform.parent.InverseTransformPoint(sphereC.Position);
					// Only x comes from the search; z stays the point's own local z.
					return new Vector2(result.x, transform.localPosition.z);
				}
				else
				{
					return Default();
				}
			}
			else
			{
				return Default();
			}
		}

		void Start()
		{
			var all = GameObject.FindObjectsOfType<Byte>().ToList();
			targetByte = all.Find(x => x.TypeOfPlayer == TypeOfPlayer);
			// The parent's world origin is sampled once, so later movement of the parent is not
			// reflected in the search.
			center = transform.parent.TransformPoint(Vector3.zero);
		}
	}
}
