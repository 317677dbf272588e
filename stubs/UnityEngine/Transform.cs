// Stand-in for the Unity engine, which can't be had here: Transform, the vector and rotation types
// and Mathf, with only the members that src/, example/ and tests/ call. A rotation is a turn about
// the y axis, all that LookAt ever gives here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine {
	public sealed class Transform : Component, IEnumerable {
		Transform _parent;
		List<Transform> _children = new List<Transform>();
		Vector3 _localPosition;
		float _localYaw;

		public Vector3 position {
			get { return _parent == null ? _localPosition : _parent.position + Turn(_localPosition, _parent.Yaw); }
			set { _localPosition = _parent == null ? value : Turn(value - _parent.position, -_parent.Yaw); }
		}

		/// <summary>
		/// The world turn about the y axis in degrees; 0 faces +z and 90 faces +x.
		/// </summary>
		internal float Yaw { get { return _parent == null ? _localYaw : _parent.Yaw + _localYaw; } }

		public Quaternion rotation {
			get { return new Quaternion(Yaw); }
			set { _localYaw = value.yaw - (_parent == null ? 0.0f : _parent.Yaw); }
		}

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if(_parent != null) {
					_parent._children.Remove(this);
				}
				_parent = value;
				if(value != null) {
					value._children.Add(this);
				}
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// Finds a direct child by name, active or not.
		/// </summary>
		public Transform FindChild(string name) {
			return _children.Find(c => c.name == name);
		}

		public void LookAt(Vector3 worldPosition) {
			Vector3 d = worldPosition - position;
			if(d.x != 0.0f || d.z != 0.0f) {
				rotation = new Quaternion((float) (Math.Atan2(d.x, d.z) * 180.0 / Math.PI));
			}
		}

		public IEnumerator GetEnumerator() {
			return _children.ToArray().GetEnumerator();
		}

		/// <summary>
		/// The root of a copy leaves the original's parent behind.
		/// </summary>
		internal void DetachRoot() {
			_parent = null;
		}

		internal static Vector3 Turn(Vector3 v, float yaw) {
			double a = yaw * Math.PI / 180.0, cos = Math.Cos(a), sin = Math.Sin(a);
			return new Vector3((float) (v.x * cos + v.z * sin), v.y, (float) (v.z * cos - v.x * sin));
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a) {
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a) {
			return a * d;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	/// <summary>
	/// Only ever passed along; it holds a turn about the y axis.
	/// </summary>
	public struct Quaternion {
		internal float yaw;

		internal Quaternion(float yaw) {
			this.yaw = yaw;
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0.0f, 1.0f);
		}

		public static float Max(float a, float b) {
			return Math.Max(a, b);
		}

		public static float Min(float a, float b) {
			return Math.Min(a, b);
		}
	}
}
