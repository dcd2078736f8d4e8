// Stand-in for the Unity engine's maths types (Unity can't be had here): vectors, rotations, matrices,
// colours and rectangles, with the members the game calls and Unity's definitions of them.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Rad2Deg = 180.0f / PI;
		public const float Deg2Rad = PI / 180.0f;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		// As in Unity, the sign of zero is 1
		public static float Sign(float f) { return f >= 0.0f ? 1.0f : -1.0f; }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static float Clamp01(float v) { return Clamp(v, 0.0f, 1.0f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : new Vector2(0.0f, 0.0f);
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0.0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

		public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
		public Vector3 normalized
		{
			get { Vector3 v = this; v.Normalize(); return v; }
		}

		/// <summary>
		/// Any index other than 0 or 1 reads and writes z here. Unity throws an
		/// IndexOutOfRangeException for an index outside 0 to 2.
		/// </summary>
		public float this[int i]
		{
			get { return i == 0 ? x : (i == 1 ? y : z); }
			set { if(i == 0) x = value; else if(i == 1) y = value; else z = value; }
		}

		public void Normalize()
		{
			float m = magnitude;
			this = m > 1e-5f ? this / m : new Vector3(0.0f, 0.0f, 0.0f);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + t * (b - a); }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0.0f); }
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); } }

		// Unity applies the rotations around z, then x, then y
		public static Quaternion Euler(float x, float y, float z)
		{
			return AngleAxis(y, 1) * AngleAxis(x, 0) * AngleAxis(z, 2);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		private static Quaternion AngleAxis(float degrees, int axis)
		{
			float half = 0.5f * degrees * Mathf.Deg2Rad;
			Vector3 v = new Vector3(0.0f, 0.0f, 0.0f);
			v[axis] = Mathf.Sin(half);
			return new Quaternion(v.x, v.y, v.z, Mathf.Cos(half));
		}

		public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

		public Vector3 eulerAngles
		{
			get
			{
				// Read back the z-x-y angles from the rotation matrix, in [0, 360)
				Vector3 right = this * new Vector3(1.0f, 0.0f, 0.0f);
				Vector3 up = this * new Vector3(0.0f, 1.0f, 0.0f);
				Vector3 forward = this * new Vector3(0.0f, 0.0f, 1.0f);
				float ax = (float)Math.Asin(Mathf.Clamp(-forward.y, -1.0f, 1.0f));
				float ay, az;
				if(Math.Abs(forward.y) < 0.9999f)
				{
					ay = Mathf.Atan2(forward.x, forward.z);
					az = Mathf.Atan2(right.y, up.y);
				}
				else
				{
					ay = Mathf.Atan2(-right.z, right.x);
					az = 0.0f;
				}
				return new Vector3(Wrap(ax * Mathf.Rad2Deg), Wrap(ay * Mathf.Rad2Deg), Wrap(az * Mathf.Rad2Deg));
			}
		}

		private static float Wrap(float degrees)
		{
			degrees %= 360.0f;
			return degrees < 0.0f ? degrees + 360.0f : degrees;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion p = q * new Quaternion(v.x, v.y, v.z, 0.0f) * Inverse(q);
			return new Vector3(p.x, p.y, p.z);
		}
	}

	public struct Matrix4x4
	{
		/// <summary>
		/// A null array reads as the identity, so new Matrix4x4() and a default value are the
		/// identity here, while in Unity they are the zero matrix. A copy made by assignment shares
		/// the array, and the setter is used only on matrices made inside these methods.
		/// </summary>
		private float[] m; // row-major, 16 values

		private float this[int row, int col]
		{
			get { return m == null ? (row == col ? 1.0f : 0.0f) : m[4 * row + col]; }
			set { if(m == null) m = new float[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 }; m[4 * row + col] = value; }
		}

		public static Matrix4x4 identity { get { return new Matrix4x4(); } }

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Matrix4x4 r = new Matrix4x4();
			for(int col = 0; col < 3; col++)
			{
				Vector3 axis = new Vector3(0.0f, 0.0f, 0.0f);
				axis[col] = s[col];
				Vector3 rotated = q * axis;
				for(int row = 0; row < 3; row++)
				{
					r[row, col] = rotated[row];
				}
				r[col, 3] = pos[col];
			}
			return r;
		}

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for(int row = 0; row < 4; row++)
			{
				for(int col = 0; col < 4; col++)
				{
					float sum = 0.0f;
					for(int k = 0; k < 4; k++)
					{
						sum += a[row, k] * b[k, col];
					}
					r[row, col] = sum;
				}
			}
			return r;
		}

		public Vector3 MultiplyPoint(Vector3 p)
		{
			Vector3 r = MultiplyVector(p);
			return new Vector3(r.x + this[0, 3], r.y + this[1, 3], r.z + this[2, 3]);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			Vector3 r = new Vector3(0.0f, 0.0f, 0.0f);
			for(int row = 0; row < 3; row++)
			{
				r[row] = this[row, 0] * v.x + this[row, 1] * v.y + this[row, 2] * v.z;
			}
			return r;
		}

		// Inverse by Gauss-Jordan elimination with partial pivoting
		public Matrix4x4 inverse
		{
			get
			{
				Matrix4x4 a = this * identity;
				Matrix4x4 inv = new Matrix4x4();
				for(int col = 0; col < 4; col++)
				{
					int pivot = col;
					for(int row = col + 1; row < 4; row++)
					{
						if(Math.Abs(a[row, col]) > Math.Abs(a[pivot, col])) pivot = row;
					}
					if(Math.Abs(a[pivot, col]) < 1e-12f)
					{
						return new Matrix4x4 { m = new float[16] };
					}
					for(int k = 0; k < 4; k++)
					{
						float t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t;
						t = inv[col, k]; inv[col, k] = inv[pivot, k]; inv[pivot, k] = t;
					}
					float d = a[col, col];
					for(int k = 0; k < 4; k++)
					{
						a[col, k] /= d;
						inv[col, k] /= d;
					}
					for(int row = 0; row < 4; row++)
					{
						if(row == col) continue;
						float f = a[row, col];
						for(int k = 0; k < 4; k++)
						{
							a[row, k] -= f * a[col, k];
							inv[row, k] -= f * inv[col, k];
						}
					}
				}
				return inv;
			}
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1.0f) { }

		public static Color black { get { return new Color(0.0f, 0.0f, 0.0f); } }
		public static Color white { get { return new Color(1.0f, 1.0f, 1.0f); } }
		public static Color red { get { return new Color(1.0f, 0.0f, 0.0f); } }

		/// <summary>
		/// Compares each channel exactly. Unity's Color == counts colours whose difference is below
		/// a small epsilon as equal.
		/// </summary>
		public static bool operator ==(Color c1, Color c2) { return c1.r == c2.r && c1.g == c2.g && c1.b == c2.b && c1.a == c2.a; }
		public static bool operator !=(Color c1, Color c2) { return !(c1 == c2); }
		public override bool Equals(object other) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ g.GetHashCode() << 2 ^ b.GetHashCode() >> 2 ^ a.GetHashCode(); }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
	}

	public struct Bounds
	{
		public Vector3 center, extents;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = 0.5f * size; }

		public Vector3 size { get { return 2.0f * extents; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		/// <summary>
		/// NextDouble stays below 1, so max never comes out here, while Unity's float Range can
		/// return max itself.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}
}
