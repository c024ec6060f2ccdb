// Stands in for Unity 4's maths types (UnityEngine.Vector2/3/4, Quaternion, Mathf, Color, Rect, Random,
// Ray, Plane, Bounds): real maths, left-handed as in Unity, deterministic Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 lhs, Vector2 rhs) { Vector2 d = lhs - rhs; return d.x * d.x + d.y * d.y < 9.99999944E-11f; }
		public static bool operator !=(Vector2 lhs, Vector2 rhs) { return !(lhs == rhs); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public override bool Equals(object other) { return other is Vector2 v && x.Equals(v.x) && y.Equals(v.y); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize() { this = normalized; }

		public static float Dot(Vector3 lhs, Vector3 rhs) { return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z; }
		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		}
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Angle(Vector3 from, Vector3 to)
		{
			return (float)Math.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z)); }
		internal static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z)); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// approximate, as Unity: equal when the difference is shorter than 1e-5
		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }

		public override bool Equals(object other) { return other is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y;
		/// <summary>
		/// z and w are internal here, so scripts can neither read nor write them, while Unity's are
		/// public.
		/// </summary>
		internal float z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Vector4 zero { get { return new Vector4(0, 0, 0, 0); } }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		internal static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		internal Quaternion NormalizedInternal()
		{
			float m = (float)Math.Sqrt(Dot(this, this));
			return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			axis = axis.normalized;
			if (axis.sqrMagnitude == 0f) return identity;
			float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
		}

		// Unity's order: rotate about Z, then X, then Y
		public static Quaternion Euler(float x, float y, float z)
		{
			return Mul(Mul(AngleAxis(y, Vector3.up), AngleAxis(x, Vector3.right)), AngleAxis(z, Vector3.forward));
		}

		// inverse of Euler: from the matrix R = Ry * Rx * Rz, m12 = -sin(x), m02/m22 give y, m10/m11 give z
		internal Vector3 eulerAngles
		{
			// This property is internal and has no setter here, while Unity's eulerAngles is
			// public and can be set.
			get
			{
				float m12 = 2 * (y * z - w * x);
				float ex, ey, ez;
				if (Math.Abs(m12) < 0.999999f)
				{
					ex = (float)Math.Asin(-m12);
					ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
					ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
				}
				else
				{
					// gimbal lock: x = +-90, put all of the remaining turn into y
					ex = m12 < 0 ? Mathf.PI / 2 : -Mathf.PI / 2;
					ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
					ez = 0;
				}
				return new Vector3(Positive(ex), Positive(ey), Positive(ez));
			}
		}

		// radians to degrees in [0, 360), as Unity: within 0.0001 rad of 0 or of 360 it gives about 0
		static float Positive(float rad)
		{
			if (rad < -0.0001f) rad += 2 * Mathf.PI;
			else if (rad > 2 * Mathf.PI - 0.0001f) rad -= 2 * Mathf.PI;
			return rad * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			float n = Dot(rotation, rotation);
			return n < 1e-12f ? identity : new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
		}

		/// <summary>
		/// Angle and Dot are internal here, while both are public in Unity.
		/// </summary>
		internal static float Angle(Quaternion a, Quaternion b)
		{
			return (float)Math.Acos(Math.Min(Math.Abs(Dot(a, b)), 1f)) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 f = fromDirection.normalized, t = toDirection.normalized;
			if (f.sqrMagnitude == 0f || t.sqrMagnitude == 0f) return identity;
			float d = Vector3.Dot(f, t);
			if (d < -0.999999f)
			{
				// opposite: half a turn about any axis at right angles to f
				Vector3 axis = Vector3.Cross(Vector3.right, f);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, f);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(f, t);
			return new Quaternion(c.x, c.y, c.z, 1 + d).NormalizedInternal();
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 zA = forward.normalized;
			if (zA.sqrMagnitude == 0f) return identity;
			Vector3 xA = Vector3.Cross(upwards, zA);
			// forward along up: Unity turns the z axis onto forward
			if (xA.magnitude < 1e-5f) return FromToRotation(Vector3.forward, zA);
			xA.Normalize();
			Vector3 yA = Vector3.Cross(zA, xA);
			// rotation matrix with columns xA, yA, zA to quaternion
			float m00 = xA.x, m11 = yA.y, m22 = zA.z, tr = m00 + m11 + m22;
			Quaternion q;
			if (tr > 0)
			{
				float s = (float)Math.Sqrt(tr + 1) * 2;
				q = new Quaternion((yA.z - zA.y) / s, (zA.x - xA.z) / s, (xA.y - yA.x) / s, s / 4);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
				q = new Quaternion(s / 4, (yA.x + xA.y) / s, (zA.x + xA.z) / s, (yA.z - zA.y) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
				q = new Quaternion((yA.x + xA.y) / s, s / 4, (zA.y + yA.z) / s, (zA.x - xA.z) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
				q = new Quaternion((zA.x + xA.z) / s, (zA.y + yA.z) / s, s / 4, (xA.y - yA.x) / s);
			}
			return q.NormalizedInternal();
		}

		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float c = Dot(from, to);
			if (c < 0) { c = -c; to = new Quaternion(-to.x, -to.y, -to.z, -to.w); }
			float a = 1 - t, b = t;
			if (c < 0.9995f)
			{
				float ang = (float)Math.Acos(c), s = (float)Math.Sin(ang);
				a = (float)Math.Sin(a * ang) / s;
				b = (float)Math.Sin(b * ang) / s;
			}
			return new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w).NormalizedInternal();
		}

		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			t = Mathf.Clamp01(t);
			float b = Dot(from, to) < 0 ? -t : t, a = 1 - t;
			return new Quaternion(a * from.x + b * to.x, a * from.y + b * to.y, a * from.z + b * to.z, a * from.w + b * to.w).NormalizedInternal();
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float ang = Angle(from, to);
			return ang == 0f ? to : Slerp(from, to, Math.Min(1f, maxDegreesDelta / ang));
		}

		// Unity's operator * of two rotations (rhs first, then lhs); no script multiplies rotations
		internal static Quaternion Mul(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		// q * v * q^-1, written as v + w*t + u x t with u = (x, y, z), t = 2 (u x v)
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 u = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Cross(u, point) * 2f;
			return point + t * rotation.w + Vector3.Cross(u, t);
		}

		public override bool Equals(object other) { return other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w); }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		/// <summary>
		/// Infinity, Deg2Rad, Rad2Deg, Epsilon and Sqrt are internal here, as are Clamp and Clamp01
		/// below, so scripts cannot use them as they can in Unity.
		/// </summary>
		internal const float Infinity = float.PositiveInfinity;
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;
		internal static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		internal static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		// Unity rounds halves to even, as Math.Round does
		public static float Round(float f) { return (float)Math.Round(f); }
		internal static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		internal static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
		public static float Repeat(float t, float length) { return t - Floor(t / length) * length; }
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
		public static Color blue { get { return new Color(0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color cyan { get { return new Color(0, 1, 1); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
	}

	public struct Rect
	{
		float m_x, m_y, m_w, m_h;

		public Rect(float left, float top, float width, float height) { m_x = left; m_y = top; m_w = width; m_h = height; }

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_w; } set { m_w = value; } }
		public float height { get { return m_h; } set { m_h = value; } }
		internal float xMin { get { return m_x; } }
		internal float yMin { get { return m_y; } }
		internal float xMax { get { return m_x + m_w; } }
		internal float yMax { get { return m_y + m_h; } }

		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
	}

	public static class Random
	{
		static System.Random s_rng = new System.Random(0);

		internal static int seed { set { s_rng = new System.Random(value); } }

		/// <summary>
		/// NextDouble never reaches 1, so value lies in [0, 1), while Unity's Random.value can also
		/// return 1.
		/// </summary>
		public static float value { get { return (float)s_rng.NextDouble(); } }

		/// <summary>
		/// Because value stays below 1, the float Range never returns max itself; Range(0, 10) is
		/// always below 10, while Unity's float Range includes both ends.
		/// </summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max exclusive; with max < min the result lies in (max, min] as in Unity
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			return min < max ? s_rng.Next(min, max) : max + 1 + s_rng.Next(0, min - max);
		}
	}

	public struct Ray
	{
		Vector3 m_origin, m_direction;

		/// <summary>
		/// The constructor and origin are internal here, so scripts can neither build a Ray nor
		/// read its origin as they can in Unity.
		/// </summary>
		internal Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }

		internal Vector3 origin { get { return m_origin; } }
		public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
	}

	public struct Plane
	{
		Vector3 m_normal;
		float m_distance;

		// distance is along the normal from the plane to the origin: dot(normal, p) + distance == 0 on the plane
		internal Plane(Vector3 inNormal, Vector3 inPoint) { m_normal = inNormal.normalized; m_distance = -Vector3.Dot(m_normal, inPoint); }

		internal Vector3 normal { get { return m_normal; } }

		internal float GetDistanceToPoint(Vector3 inPt) { return Vector3.Dot(m_normal, inPt) + m_distance; }
	}

	public struct Bounds
	{
		Vector3 m_center, m_extents;

		/// <summary>
		/// The constructor, center and extents are internal here, while they are public in Unity.
		/// </summary>
		internal Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }

		internal Vector3 center { get { return m_center; } }
		internal Vector3 extents { get { return m_extents; } }
	}
}
