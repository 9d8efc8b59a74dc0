// Stand-in for the Unity engine's math types: the members the scripts call, in Unity's conventions
// (degrees in Euler, Z then X then Y; == on vectors is approximate).
using System;
using N = System.Numerics;

namespace UnityEngine {
	/// <summary>
	/// Vector2 and Color compare by exact fields, as records do, whereas Unity's == on both is
	/// approximate.
	/// </summary>
	public record struct Vector2(float x, float y) {
		public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 forward => new(0, 0, 1);
		public float magnitude => MathF.Sqrt(Dot(this, this));
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : new Vector3();
		public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
		public static bool operator ==(Vector3 a, Vector3 b) => Dot(a - b, a - b) < 1e-10f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
			Vector3 from = current.normalized, to = target.normalized;
			float angle = MathF.Acos(Math.Clamp(Dot(from, to), -1f, 1f));
			float t = angle > maxRadiansDelta ? maxRadiansDelta / angle : 1;
			Vector3 direction = t < 1 ? (from * MathF.Sin((1 - t) * angle) + to * MathF.Sin(t * angle)) / MathF.Sin(angle) : to;
			float length = current.magnitude;
			return direction * (length + Math.Clamp(target.magnitude - length, -maxMagnitudeDelta, maxMagnitudeDelta));
		}
		public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
	}

	public struct Quaternion {
		N.Quaternion q;
		const float Degree = MathF.PI / 180;
		public static Quaternion identity => new() { q = N.Quaternion.Identity };
		public static Quaternion Euler(Vector3 euler) => new() { q = N.Quaternion.CreateFromYawPitchRoll(euler.y * Degree, euler.x * Degree, euler.z * Degree) };
		public static Quaternion LookRotation(Vector3 forward) {
			var f = forward.normalized;
			return Euler(new Vector3(-MathF.Asin(f.y) / Degree, MathF.Atan2(f.x, f.z) / Degree, 0));
		}
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new() { q = N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)) };
		public static Quaternion Inverse(Quaternion rotation) => new() { q = N.Quaternion.Inverse(rotation.q) };
		public static Quaternion operator *(Quaternion a, Quaternion b) => new() { q = a.q * b.q };
		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			var v = N.Vector3.Transform(new N.Vector3(point.x, point.y, point.z), rotation.q);
			return new(v.X, v.Y, v.Z);
		}
	}

	public record struct Color(float r, float g, float b, float a = 1) {
		public static Color white => new(1, 1, 1);
		public static Color red => new(1, 0, 0);
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
		public static float Sqrt(float f) => MathF.Sqrt(f);
		public static int RoundToInt(float f) => (int)MathF.Round(f);
	}
}
