// Stand-in for Unity's small engine types: Debug, Mathf, Random, Screen, Camera, Rect, Vector3, Color,
// Collider, Texture, TextAsset, KeyCode and the attributes the scripts use.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Log lines go to standard error (the host prints the screen to standard output).
	/// </summary>
	public static class Debug
	{
		public class Logger
		{
			public bool logEnabled = true;
		}

		public static readonly Logger unityLogger = new Logger();

		public static void Log(object message)
		{
			Write(string.Empty, message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning: ", message);
		}

		public static void LogError(object message)
		{
			Write("Error: ", message);
		}

		private static void Write(string prefix, object message)
		{
			if (unityLogger.logEnabled) {
				Console.Error.WriteLine(prefix + message);
			}
		}
	}

	public static class Mathf
	{
		public static int FloorToInt(float f)
		{
			return (int)Math.Floor(f);
		}
	}

	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static void InitState(int seed)
		{
			generator = new System.Random(seed);
		}

		/// <summary>
		/// The integer range leaves max out.
		/// </summary>
		public static int Range(int min, int max)
		{
			return max <= min ? min : generator.Next(min, max);
		}
	}

	public static class Screen
	{
		public static int width { get; private set; } = 640;
		public static int height { get; private set; } = 960;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	/// <summary>
	/// A camera that draws world units as pixels; the rect is its viewport on the screen (0 to 1).
	/// </summary>
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1f;

		/// <summary>
		/// The first camera of an active object.
		/// </summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.Objects) {
					Camera camera = go.GetComponent<Camera>();
					if (camera != null && go.activeInHierarchy) {
						return camera;
					}
				}
				return null;
			}
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return position;
		}
	}

	public class Collider : Behaviour
	{
	}

	public class Texture : Object
	{
	}

	/// <summary>
	/// A text file of Resources; ToString gives its text.
	/// </summary>
	public class TextAsset : Object
	{
		public string text { get; internal set; }

		public override string ToString()
		{
			return text;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height;
		}

		public static bool operator !=(Rect a, Rect b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return string.Format("(x:{0:0.00}, y:{1:0.00}, width:{2:0.00}, height:{3:0.00})", x, y, width, height);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a = 1f)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color black {
			get { return new Color(0, 0, 0); }
		}
	}

	public enum KeyCode
	{
		None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Escape, Return, Space
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
