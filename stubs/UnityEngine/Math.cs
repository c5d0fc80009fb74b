// A plain stand-in for the Unity engine (3.x scripting API): vectors, rects and the math helpers.
namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		
		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}
	
	public struct Vector3
	{
		public float x, y, z;
		
		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
	}
	
	/// <summary>
	/// This Quaternion holds no components, so identity carries no rotation, unlike Unity's (0, 0,
	/// 0, 1).
	/// </summary>
	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}
	
	public struct Rect
	{
		public float x, y, width, height;
		
		public Rect(float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}
		
		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
		
		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}
		
		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}
		
		public override bool Equals(object other)
		{
			return other is Rect && this == (Rect)other;
		}
		
		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode();
		}
	}
	
	public static class Mathf
	{
		public static int RoundToInt(float f)
		{
			return (int)System.Math.Round(f);
		}
		
		/// <summary>
		/// For negative t, % here gives a negative remainder, unlike Unity, whose PingPong wraps t
		/// with Repeat into 0 to 2·length.
		/// </summary>
		public static float PingPong(float t, float length)
		{
			float r = t % (length * 2);
			return length - System.Math.Abs(r - length);
		}
	}
	
	public static class Random
	{
		static System.Random generator = new System.Random();
		
		public static int seed { set { generator = new System.Random(value); } }
		
		// The upper bound is left out.
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
		
		public static float value { get { return (float)generator.NextDouble(); } }
	}
}
