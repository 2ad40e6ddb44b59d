// Stand-in for UnityEngine's Transform and RectTransform (engine stand-in written for this project, not
// Unity's code). World values follow the parent chain: position, rotation and scale.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos = Vector3.zero;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public Vector3 localPosition { get { return localPos; } set { localPos = value; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; } }

		public Vector3 position {
			get { return (object)parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
			set { localPos = (object)parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation {
			get { return (object)parentTransform == null ? localRot : parentTransform.rotation * localRot; }
			set { localRot = (object)parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		// Local point -> world point: scale, rotate, translate, then the same for each parent.
		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
			return (object)parentTransform == null ? p : parentTransform.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = (object)parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRot) * (p - localPos);
			return new Vector3(Divide(p.x, localScl.x), Divide(p.y, localScl.y), Divide(p.z, localScl.z));
		}

		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }

		Vector3 ScaleInWorld() {
			Vector3 s = localScl;
			// Scales are multiplied axis by axis, with rotation ignored; Unity's world scale
			// accounts for parent rotations, so under a rotated, unevenly scaled parent the two
			// can differ.
			for (Transform t = parentTransform; (object)t != null; t = t.parentTransform) s = Vector3.Scale(s, t.localScl);
			return s;
		}

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		// With worldPositionStays the object keeps its world position, rotation and (axis-wise) scale.
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (ReferenceEquals(newParent, parentTransform)) return;
			for (Transform t = newParent; (object)t != null; t = t.parentTransform) {
				if (ReferenceEquals(t, this)) {
					Debug.LogError("Cannot set the parent of " + name + " to itself or to one of its children.");
					return;
				}
			}
			bool wasActive = gameObject.activeInHierarchy;
			Vector3 worldPos = position, worldScale = ScaleInWorld();
			Quaternion worldRot = rotation;
			if ((object)parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if ((object)newParent != null) newParent.children.Add(this);
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = (object)newParent == null ? Vector3.one : newParent.ScaleInWorld();
				localScl = new Vector3(Divide(worldScale.x, ps.x), Divide(worldScale.y, ps.y), Divide(worldScale.z, ps.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive && !gameObject.IsDestroyed) EngineHost.HierarchyActiveChanged(gameObject, nowActive);
		}



		// A child by name or by path ("Child/Grandchild"); inactive children are found too.
		public Transform Find(string n) {
			Transform current = this;
			foreach (string part in n.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (!child.IsDestroyed && child.name == part) {
						next = child;
						break;
					}
				}
				if ((object)next == null) return null;
				current = next;
			}
			return current;
		}

		internal virtual void CopyStateFrom(Transform source) {
			localPos = source.localPos;
			localRot = source.localRot;
			localScl = source.localScl;
			parentTransform = source.parentTransform;
			if ((object)parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(source)] = this;
			children.AddRange(source.children);
			foreach (Transform child in children) child.parentTransform = this;
			source.children.Clear();
		}
	}

	public class RectTransform : Transform {
		Vector2 size;

		public Vector2 sizeDelta { get { return size; } set { size = value; } }

		// Anchors and pivot sit at the centre here, so the anchored position is the local x/y.
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y); } }

		internal override void CopyStateFrom(Transform source) {
			base.CopyStateFrom(source);
			RectTransform rt = source as RectTransform;
			if ((object)rt != null) size = rt.size;
		}
	}
}
