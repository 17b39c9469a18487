// Stand-in for the Unity engine's value types and static services: Vector2/Vector3, Quaternion,
// Color, Color32, ColorUtility, Rect, Bounds, Mathf, Random, Screen, Display, SystemInfo,
// QualitySettings, Input, KeyCode, Application, the Android Java bridge and the inspector
// attributes. Nothing is rendered; the services read this machine or keep what the host sets.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y);

		public void Scale(Vector2 scale) { x *= scale.x; y *= scale.y; }
		public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => a * d;
		public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

		public bool Equals(Vector2 o) => x == o.x && y == o.y;
		public override bool Equals(object o) => o is Vector2 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3 : IEquatable<Vector3>
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public bool Equals(Vector3 o) => x == o.x && y == o.y && z == o.z;
		public override bool Equals(object o) => o is Vector3 v && Equals(v);
		public override int GetHashCode() => HashCode.Combine(x, y, z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0 ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			var r = q * new Quaternion(v.x, v.y, v.z, 0) * new Quaternion(-q.x, -q.y, -q.z, q.w);
			return new Vector3(r.x, r.y, r.z);
		}

		public bool Equals(Quaternion o) => x == o.x && y == o.y && z == o.z && w == o.w;
		public override bool Equals(object o) => o is Quaternion q && Equals(q);
		public override int GetHashCode() => HashCode.Combine(x, y, z, w);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
	}

	public struct Color : IEquatable<Color>
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }

		public static Color white => new Color(1, 1, 1);
		public static Color black => new Color(0, 0, 0);

		public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
		public static Color LerpUnclamped(Color a, Color b, float t)
			=> new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

		/// <summary>
		/// Compares the four floats exactly, unlike Unity, where Color == also treats colours whose
		/// difference is below a small epsilon as equal.
		/// </summary>
		public static bool operator ==(Color a, Color b) => a.Equals(b);
		public static bool operator !=(Color a, Color b) => !a.Equals(b);
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

		public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
		public override bool Equals(object o) => o is Color c && Equals(c);
		public override int GetHashCode() => HashCode.Combine(r, g, b, a);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
	}

	public static class ColorUtility
	{
		/// <summary>
		/// Only these ten names are recognised here; Unity also accepts further names such as
		/// orange, purple or lime, which fail in this stub.
		/// </summary>
		private static readonly Dictionary<string, string> named = new Dictionary<string, string>
		{
			["red"] = "F00", ["green"] = "008000", ["blue"] = "00F", ["white"] = "FFF", ["black"] = "000",
			["yellow"] = "FF0", ["cyan"] = "0FF", ["magenta"] = "F0F", ["grey"] = "808080", ["gray"] = "808080",
		};

		/// <summary>Reads #RGB, #RGBA, #RRGGBB, #RRGGBBAA or a colour name.</summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0, 0, 0, 1);
			if (string.IsNullOrEmpty(htmlString)) return false;
			string hex;
			if (htmlString[0] == '#') hex = htmlString.Substring(1);
			else if (!named.TryGetValue(htmlString.ToLowerInvariant(), out hex)) return false;
			if (hex.Length == 3 || hex.Length == 4) hex = string.Concat(hex.Select(ch => new string(ch, 2)));
			if ((hex.Length != 6 && hex.Length != 8) || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v)) return false;
			if (hex.Length == 6) v = (v << 8) | 0xFF;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}

	public struct Rect : IEquatable<Rect>
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public Vector2 size => new Vector2(width, height);
		public Vector2 center => new Vector2(x + width / 2, y + height / 2);
		public bool Equals(Rect o) => x == o.x && y == o.y && width == o.width && height == o.height;
		public override bool Equals(object o) => o is Rect r && Equals(r);
		public override int GetHashCode() => HashCode.Combine(x, y, width, height);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
	}

	[Flags]
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
	}

	public static class Random
	{
		private static readonly System.Random rng = new System.Random();

		/// <summary>A whole number from min up to, not including, max.</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
		/// <summary>A number from min to max, both included.</summary>
		public static float Range(float min, float max) => min + (max - min) * value;
		public static float value => (float)(rng.Next(0, 0x1000001) / (double)0x1000000);
	}

	/// <summary>The screen the game draws to.</summary>
	public static class Screen
	{
		/// <summary>
		/// Fixed at 1920 by 1080 here, whereas Unity reports the size of the actual window or
		/// screen.
		/// </summary>
		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
	}

	public class Display
	{
		public static Display main { get; } = new Display();
		public int systemWidth => Screen.width;
		public int systemHeight => Screen.height;
	}

	/// <summary>Describes this machine.</summary>
	public static class SystemInfo
	{
		/// <summary>
		/// Built from the OS architecture, for example "X64 PC", rather than the hardware model
		/// name Unity reports.
		/// </summary>
		public static string deviceModel => RuntimeInformation.OSArchitecture + " PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		/// <summary>Memory in megabytes.</summary>
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
	}

	public static class QualitySettings
	{
		/// <summary>
		/// Setting this does nothing here and it cannot be read; in Unity it chooses how many
		/// screen refreshes to wait between frames.
		/// </summary>
		public static int vSyncCount { set { } }
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	}

	/// <summary>Keys pressed by the host: Press(key) holds the key down for the next frame and lets it
	/// go on the frame after.</summary>
	public static class Input
	{
		private static readonly Dictionary<KeyCode, int> pressed = new Dictionary<KeyCode, int>();

		public static void Press(KeyCode key) { lock (pressed) pressed[key] = Time.frameCount + 1; }

		private static int Frame(KeyCode key) { lock (pressed) return pressed.TryGetValue(key, out int f) ? f : -10; }

		public static bool GetKeyDown(KeyCode key) => Frame(key) == Time.frameCount;
		public static bool GetKeyUp(KeyCode key) => Frame(key) + 1 == Time.frameCount;
	}

	public static class Application
	{
		private static string dataPath;

		/// <summary>A folder on this machine for the game's files; the host may set another.</summary>
		public static string persistentDataPath
		{
			get
			{
				dataPath ??= Path.Combine(Path.GetTempPath(), "unity-persistent-data");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set => dataPath = value;
		}

		public static bool isEditor => false;
		/// <summary>
		/// The value is discarded, so the frame rate does not follow it as it can in Unity, and it
		/// cannot be read back.
		/// </summary>
		public static int targetFrameRate { set { } }

		/// <summary>Raised by Quit; the process goes on so the host can end it.</summary>
		public static event Action quitting;
		/// <summary>How many times the game asked to quit.</summary>
		public static int QuitCount { get; set; }
		public static bool IsQuitting => QuitCount > 0;

		public static void Quit()
		{
			QuitCount++;
			Debug.Log("Application.Quit");
			quitting?.Invoke();
		}

		/// <summary>The last address the game asked to open.</summary>
		public static string LastOpenedURL { get; set; }

		/// <summary>
		/// Only records and logs the address; Unity would open it in the browser or in the app that
		/// handles it.
		/// </summary>
		public static void OpenURL(string url)
		{
			LastOpenedURL = url;
			Debug.Log("Application.OpenURL: " + url);
		}
	}

	/// <summary>The Android Java bridge: this machine runs no Java, so each request is logged and kept
	/// in Calls. A field read gives a symbol named after the field; a call that returns an object gives
	/// a stand-in named after the call.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public static readonly List<string> Calls = new List<string>();
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args) : this(className, false) => Record("new " + className, args);
		private protected AndroidJavaObject(string className, bool quiet) => this.className = className;

		private static void Record(string what, object[] args)
		{
			var line = what + "(" + string.Join(", ", (args ?? Array.Empty<object>()).Select(a => a?.ToString() ?? "null")) + ")";
			lock (Calls) Calls.Add(line);
			Debug.Log("AndroidJava: " + line);
		}

		/// <summary>
		/// Other result types get their default: 0 for int, false for bool, null for arrays.
		/// </summary>
		private T Result<T>(string what)
			=> typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(what, true)
				: typeof(T) == typeof(string) ? (T)(object)what : default;

		public void Call(string methodName, params object[] args) => Record(className + "." + methodName, args);
		public T Call<T>(string methodName, params object[] args) { Call(methodName, args); return Result<T>(className + "." + methodName + "()"); }
		public void CallStatic(string methodName, params object[] args) => Record(className + "." + methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) { CallStatic(methodName, args); return Result<T>(className + "." + methodName + "()"); }
		public T GetStatic<T>(string fieldName) => Result<T>(className + "." + fieldName);

		public void Dispose() { }
		public override string ToString() => className;
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className, true) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) => this.header = header;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class HelpURLAttribute : Attribute
	{
		/// <summary>
		/// The URL is dropped; Unity's attribute keeps it and exposes it as its URL property.
		/// </summary>
		public HelpURLAttribute(string url) { }
	}
}
