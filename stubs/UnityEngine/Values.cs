// Stand-in for the Unity engine (UnityEngine): value types.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float a_x, float a_y)
		{
			x = a_x;
			y = a_y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public static Vector2 operator *(float a_factor, Vector2 a_v)
		{
			return new Vector2(a_factor * a_v.x, a_factor * a_v.y);
		}

		public static Vector2 operator *(Vector2 a_v, float a_factor)
		{
			return a_factor * a_v;
		}

		public static Vector2 operator +(Vector2 a_a, Vector2 a_b)
		{
			return new Vector2(a_a.x + a_b.x, a_a.y + a_b.y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float a_x, float a_y, float a_z = 0f)
		{
			x = a_x;
			y = a_y;
			z = a_z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

		public static Vector3 Scale(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.x * a_b.x, a_a.y * a_b.y, a_a.z * a_b.z);
		}

		public static Vector3 operator *(float a_factor, Vector3 a_v)
		{
			return new Vector3(a_factor * a_v.x, a_factor * a_v.y, a_factor * a_v.z);
		}

		public static Vector3 operator *(Vector3 a_v, float a_factor)
		{
			return a_factor * a_v;
		}

		public static Vector3 operator +(Vector3 a_a, Vector3 a_b)
		{
			return new Vector3(a_a.x + a_b.x, a_a.y + a_b.y, a_a.z + a_b.z);
		}
	}

	// keeps its Euler angles: the game only turns sprites about z
	public struct Quaternion
	{
		public Vector3 eulerAngles;

		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler(Vector3 a_euler)
		{
			// The angles are kept as given, so -90 reads back as -90, whereas Unity's eulerAngles
			// reads back within 0 to 360.
			return new Quaternion { eulerAngles = a_euler };
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float a_r, float a_g, float a_b, float a_a = 1f)
		{
			r = a_r;
			g = a_g;
			b = a_b;
			a = a_a;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }

		public override string ToString()
		{
			// Formats as hex RRGGBBAA, whereas Unity's Color.ToString gives RGBA with decimal
			// values.
			return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", (int)Math.Round(r * 255), (int)Math.Round(g * 255), (int)Math.Round(b * 255), (int)Math.Round(a * 255));
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float a_x, float a_y, float a_width, float a_height)
		{
			x = a_x;
			y = a_y;
			width = a_width;
			height = a_height;
		}
	}

	public struct Bounds
	{
		public Vector3 size;
	}
}
