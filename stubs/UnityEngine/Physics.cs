// Stand-in for UnityEngine's physics types: Physics, RaycastHit, Collider, MeshCollider, Collision,
// Rigidbody, LayerMask (engine stand-in written for this project, not Unity's code).
// There is no collision solver: collisions and triggers are messages the host sends.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly bool[,] ignored = new bool[32, 32];

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) {
			hitInfo = new RaycastHit();
			bool found = false;
			Vector3 origin = ray.origin;
			Vector3 dir = ray.direction.normalized;
			// Only MeshColliders are tested, triangle by triangle; Unity's Raycast also hits box,
			// sphere, capsule and other collider types, which this stub never reports.
			foreach (MeshCollider c in Object.FindObjectsOfType<MeshCollider>()) {
				if (c == null || !c.gameObject.activeInHierarchy || c.sharedMesh == null) continue;
				int layer = c.gameObject.layer;
				if (layer < 0 || layer > 31 || (layerMask & (1 << layer)) == 0) continue;
				Vector3[] local = c.sharedMesh.vertices;
				int[] tris = c.sharedMesh.triangles;
				Vector3[] world = new Vector3[local.Length];
				for (int i = 0; i < local.Length; i++) world[i] = c.transform.TransformPoint(local[i]);
				for (int t = 0; t + 2 < tris.Length; t += 3) {
					float d;
					if (!IntersectFrontFace(origin, dir, world[tris[t]], world[tris[t + 1]], world[tris[t + 2]], out d)) continue;
					if (d > maxDistance || (found && d >= hitInfo.distance)) continue;
					found = true;
					hitInfo = new RaycastHit(d, c, t / 3);
				}
			}
			return found;
		}

		// Moller-Trumbore; a mesh collider is hit on its front face only (clockwise winding seen from
		// the ray's side), as Unity does with queriesHitBackfaces off.
		static bool IntersectFrontFace(Vector3 o, Vector3 dir, Vector3 a, Vector3 b, Vector3 c, out float distance) {
			distance = 0;
			Vector3 e1 = b - a, e2 = c - a;
			if (Vector3.Dot(Vector3.Cross(e1, e2), dir) >= 0) return false;
			Vector3 p = Vector3.Cross(dir, e2);
			float det = Vector3.Dot(e1, p);
			if (Mathf.Abs(det) < 1e-12f) return false;
			float inv = 1f / det;
			Vector3 s = o - a;
			float u = Vector3.Dot(s, p) * inv;
			if (u < 0 || u > 1) return false;
			Vector3 q = Vector3.Cross(s, e1);
			float v = Vector3.Dot(dir, q) * inv;
			if (v < 0 || u + v > 1) return false;
			distance = Vector3.Dot(e2, q) * inv;
			return distance >= 0;
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) {
			ignored[layer1, layer2] = ignore;
			ignored[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) {
			return ignored[layer1, layer2];
		}

		internal static void ResetStandIn() {
			Array.Clear(ignored, 0, ignored.Length);
		}
	}

	public struct RaycastHit {
		float m_Distance;
		Collider m_Collider;
		int m_TriangleIndex;

		internal RaycastHit(float distance, Collider collider, int triangleIndex) {
			m_Distance = distance;
			m_Collider = collider;
			m_TriangleIndex = triangleIndex;
		}

		public float distance { get { return m_Distance; } }
		public Collider collider { get { return m_Collider; } }
		public int triangleIndex { get { return m_TriangleIndex; } }
	}

	public class Collider : Component {
	}

	public class MeshCollider : Collider {
		[SerializeField] Mesh m_SharedMesh;

		public Mesh sharedMesh {
			get { return m_SharedMesh; }
			set { m_SharedMesh = value; }
		}

		// Added at runtime, a MeshCollider takes the MeshFilter's mesh when none was given.
		void Awake() {
			if (m_SharedMesh != null) return;
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null) m_SharedMesh = filter.sharedMesh;
		}
	}

	public class Collision {
		readonly GameObject m_GameObject;
		readonly Collider m_Collider;

		public Collision(GameObject other) {
			m_GameObject = other;
			m_Collider = other != null ? other.GetComponent<Collider>() : null;
		}

		public Collision(Collider other) {
			m_Collider = other;
			m_GameObject = other != null ? other.gameObject : null;
		}

		public GameObject gameObject { get { return m_GameObject; } }
		public Collider collider { get { return m_Collider; } }
	}

	public class Rigidbody : Component {
		Vector3 m_Velocity;
		bool m_Sleeping;

		public Vector3 velocity {
			get { return m_Velocity; }
			set {
				m_Velocity = value;
				if (value != Vector3.zero) m_Sleeping = false;
			}
		}

		public void Sleep() {
			m_Sleeping = true;
			m_Velocity = Vector3.zero;
		}

		// No gravity or contacts here: the body only carries its velocity.
		void FixedUpdate() {
			if (m_Sleeping || m_Velocity == Vector3.zero) return;
			transform.position = transform.position + m_Velocity * Time.fixedDeltaTime;
		}
	}

	public struct LayerMask {
		static readonly string[] builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null };
		static readonly List<string> userLayers = new List<string>();

		int m_Mask;

		public static implicit operator int(LayerMask mask) {
			return mask.m_Mask;
		}

		public static implicit operator LayerMask(int intVal) {
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		// Each name not seen before becomes the next free user layer (8..31); -1 once they run out.
		public static int NameToLayer(string layerName) {
			if (string.IsNullOrEmpty(layerName)) return -1;
			int index = Array.IndexOf(builtin, layerName);
			if (index >= 0) return index;
			index = userLayers.IndexOf(layerName);
			// Unity never creates a layer here: a name not defined in the project's layer settings
			// gives -1, while this stub hands out the next user layer.
			if (index < 0) {
				if (userLayers.Count >= 24) return -1;
				userLayers.Add(layerName);
				index = userLayers.Count - 1;
			}
			return 8 + index;
		}

		internal static void ResetStandIn() {
			userLayers.Clear();
		}
	}
}
