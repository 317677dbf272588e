// Stand-in for the Unity engine, which can't be had here: a simple Rigidbody (no gravity, no
// collision response) and box-shaped colliders for trigger events, with only the members that src/,
// example/ and tests/ call.
using System;

namespace UnityEngine {
	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64
	}

	/// <summary>
	/// Its mass is 1.
	/// </summary>
	public sealed class Rigidbody : Component {
		public Vector3 velocity;
		public float drag;
		public float angularDrag;
		public RigidbodyConstraints constraints;
		Vector3 _force;

		public Vector3 position { get { return transform.position; } }

		public void AddForce(Vector3 force) {
			_force = _force + force;
		}

		internal void Step(float dt) {
			Vector3 v = (velocity + _force * dt) * Math.Max(0.0f, 1.0f - drag * dt);
			_force = Vector3.zero;
			if((constraints & RigidbodyConstraints.FreezePositionX) != 0) {
				v.x = 0.0f;
			}
			if((constraints & RigidbodyConstraints.FreezePositionY) != 0) {
				v.y = 0.0f;
			}
			if((constraints & RigidbodyConstraints.FreezePositionZ) != 0) {
				v.z = 0.0f;
			}
			velocity = v;
			transform.position = transform.position + v * dt;
		}
	}

	public abstract class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal abstract Vector3 HalfSize { get; }

		/// <summary>
		/// The Rigidbody this collider moves with: the nearest in its parent chain.
		/// </summary>
		internal Rigidbody Body {
			get {
				for(Transform t = transform; t != null; t = t.parent) {
					if(t.rigidbody != null) {
						return t.rigidbody;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Compares the world-space boxes around both colliders.
		/// </summary>
		internal bool Overlaps(Collider other) {
			Vector3 a = Center, b = other.Center, ha = Extents, hb = other.Extents;
			return Math.Abs(a.x - b.x) < ha.x + hb.x && Math.Abs(a.y - b.y) < ha.y + hb.y && Math.Abs(a.z - b.z) < ha.z + hb.z;
		}

		Vector3 Center { get { return transform.position + Transform.Turn(center, transform.Yaw); } }

		Vector3 Extents {
			get {
				double a = transform.Yaw * Math.PI / 180.0;
				float cos = (float) Math.Abs(Math.Cos(a)), sin = (float) Math.Abs(Math.Sin(a));
				Vector3 h = HalfSize;
				return new Vector3(cos * h.x + sin * h.z, h.y, sin * h.x + cos * h.z);
			}
		}
	}

	public sealed class BoxCollider : Collider {
		public Vector3 size = new Vector3(1.0f, 1.0f, 1.0f);

		internal override Vector3 HalfSize { get { return size * 0.5f; } }
	}

	/// <summary>
	/// Upright along y; it counts as its bounding box.
	/// </summary>
	public sealed class CapsuleCollider : Collider {
		public float radius = 0.5f;
		public float height = 2.0f;

		internal override Vector3 HalfSize { get { return new Vector3(radius, Math.Max(radius, height * 0.5f), radius); } }
	}
}
