// Stand-in for Unity (UnityEngine): the maths types and functions that Gems' scripts call.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator *(Vector3 v, float k) => new Vector3(v.x * k, v.y * k, v.z * k);
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float half = angle * Mathf.PI / 360, s = (float)System.Math.Sin(half);
			float length = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			return new Quaternion(axis.x * s / length, axis.y * s / length, axis.z * s / length, (float)System.Math.Cos(half));
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	}

	/// <summary>
	/// Keeps only the three parts passed to TRS, unlike Unity's Matrix4x4, which holds sixteen
	/// matrix elements computed from them.
	/// </summary>
	public struct Matrix4x4
	{
		public Vector3 position, scale;
		public Quaternion rotation;
		public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) => new Matrix4x4 { position = position, rotation = rotation, scale = scale };
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color black => new Color(0, 0, 0, 1);
		public static Color white => new Color(1, 1, 1, 1);
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public const float PI = (float)System.Math.PI;
		public static float Abs(float f) => System.Math.Abs(f);
		public static float Floor(float f) => (float)System.Math.Floor(f);
		public static float Round(float f) => (float)System.Math.Round(f);
		public static float Sin(float f) => (float)System.Math.Sin(f);
		public static float Lerp(float a, float b, float t) => a + (b - a) * System.Math.Clamp(t, 0, 1);
	}

	public static class Random
	{
		private static System.Random random = new System.Random();
		public static void InitState(int seed) => random = new System.Random(seed);
		public static int Range(int min, int max) => random.Next(min, max);
	}
}
