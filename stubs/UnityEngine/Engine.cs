// A stand-in for the rest of the Unity engine's API that the project calls (application, time, screen,
// prefs, resources, maths, colours, audio, networking settings), not Unity itself. Its settings come
// from environment variables or from the program that hosts it (see Settings).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The stand-in's settings: each one from an environment variable, or set by the host program.</summary>
	public static class Settings
	{
		public static RuntimePlatform platform = Env("UNITY_PLATFORM", RuntimePlatform.WindowsPlayer, Enum.Parse<RuntimePlatform>);
		public static string srcValue = Env("UNITY_SRC_VALUE", string.Empty, s => s);
		public static int screenWidth = Env("UNITY_SCREEN_WIDTH", 960, int.Parse);
		public static int screenHeight = Env("UNITY_SCREEN_HEIGHT", 640, int.Parse);
		public static string prefsFile = Env("UNITY_PREFS_FILE", "player.prefs", s => s);
		/// <summary>URL bases mapped to others, "FROM=TO;FROM=TO", e.g. https://api.example/=http://127.0.0.1:5080/.</summary>
		public static Dictionary<string, string> urlMap = ParseUrlMap(Environment.GetEnvironmentVariable("UNITY_URL_MAP"));

		private static T Env<T>(string name, T fallback, Func<string, T> parse)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : parse(value);
		}

		public static Dictionary<string, string> ParseUrlMap(string map)
		{
			Dictionary<string, string> result = new Dictionary<string, string>();
			foreach (string pair in (map ?? string.Empty).Split(';', StringSplitOptions.RemoveEmptyEntries))
			{
				int i = pair.IndexOf('=');
				result[pair.Substring(0, i)] = pair.Substring(i + 1);
			}
			return result;
		}

		internal static string MapUrl(string url)
		{
			foreach (KeyValuePair<string, string> pair in urlMap)
			{
				if (url.StartsWith(pair.Key)) return pair.Value + url.Substring(pair.Key.Length);
			}
			return url;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android
	}

	public enum LogType
	{
		Error, Assert, Warning, Log, Exception
	}

	public enum NetworkConnectionError
	{
		NoError, ConnectionFailed
	}

	public static class Application
	{
		public static RuntimePlatform platform
		{
			get { return Settings.platform; }
		}

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
		}

		public static string srcValue
		{
			get { return Settings.srcValue; }
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestLoad(name);
		}

		/// <summary>
		/// This only sets the flag the player loop reads, whereas Unity's Application.Quit closes
		/// the player and is ignored in the editor.
		/// </summary>
		public static void Quit()
		{
			PlayerLoop.quit = true;
		}

		/// <summary>There is no hosting web page: the call is printed.</summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Console.WriteLine("ExternalCall " + functionName + "(" + Show(args) + ")");
		}

		/// <summary>The arguments as the page would read them: a list shows its items.</summary>
		private static string Show(IEnumerable args)
		{
			return string.Join(", ", args.Cast<object>().Select(a => a == null ? "null" : a is IEnumerable list && !(a is string) ? "[" + Show(list) + "]" : a.ToString()));
		}

		/// <summary>There is no browser: the URL is printed.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Time
	{
		/// <summary>
		/// These are plain fields here, with deltaTime fixed at a thirtieth of a second until code
		/// sets it; in Unity, time and deltaTime are read-only and measured by the engine each
		/// frame.
		/// </summary>
		public static float time;
		public static float timeScale = 1f;
		public static float deltaTime = 1f / 30f;
	}

	public static class Screen
	{
		public static int width
		{
			get { return Settings.screenWidth; }
		}

		public static int height
		{
			get { return Settings.screenHeight; }
		}
	}

	public static class Input
	{
		public static Vector3 mousePosition;
	}

	public static class SystemInfo
	{
		public static bool supportsRenderTextures = false;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public static class Mathf
	{
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Abs(float value) { return Math.Abs(value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Log(float f) { return (float)Math.Log(f); }
	}

	public static class Random
	{
		private static System.Random random = new System.Random();

		public static void InitState(int seed)
		{
			random = new System.Random(seed);
		}

		/// <summary>The int overload excludes max, the float one includes it, as in Unity; a max below min gives (max, min].</summary>
		public static int Range(int min, int max)
		{
			if (max == min) return min;
			return max > min ? random.Next(min, max) : random.Next(max + 1, min + 1);
		}

		public static float Range(float min, float max)
		{
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0, 0); } }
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

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		/// <summary>Spherical interpolation: direction turns from a to b while the length moves linearly.</summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0f, 1f);
			float la = Length(a), lb = Length(b);
			if (la == 0 || lb == 0) return Lerp(a, b, t);
			double dot = Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (la * lb), -1.0, 1.0);
			double angle = Math.Acos(dot);
			if (angle < 1e-5) return Lerp(a, b, t);
			double sa = Math.Sin((1 - t) * angle) / Math.Sin(angle), sb = Math.Sin(t * angle) / Math.Sin(angle);
			float length = (la + (lb - la) * t);
			Vector3 direction = new Vector3((float)(a.x / la * sa + b.x / lb * sb), (float)(a.y / la * sa + b.y / lb * sb), (float)(a.z / la * sa + b.z / lb * sb));
			return new Vector3(direction.x * length, direction.y * length, direction.z * length);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return Length(new Vector3(a.x - b.x, a.y - b.y, a.z - b.z));
		}

		private static float Length(Vector3 v)
		{
			return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		private readonly Color[] pixels;
		public readonly int width;
		public readonly int height;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>Kept as the image's bytes, as the art is not drawn here.</summary>
		public byte[] data = new byte[0];

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		/// <summary>
		/// This does nothing here, whereas in Unity Apply uploads the pixels set with SetPixel to
		/// the graphics card.
		/// </summary>
		public void Apply()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool isPlaying;

		/// <summary>
		/// This only sets isPlaying. No sound plays and the flag stays true until Stop, whereas in
		/// Unity isPlaying is read-only and turns false when the clip ends.
		/// </summary>
		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class ParticleAnimator : Component
	{
		public Vector3 force;
	}

	public static class MasterServer
	{
		public static string ipAddress = string.Empty;
		public static int port;
	}

	public static class Network
	{
		public static string natFacilitatorIP = string.Empty;
		public static int natFacilitatorPort;
		public static string connectionTesterIP = string.Empty;
		public static int connectionTesterPort;
	}

	/// <summary>The art is not shipped: every path loads a blank placeholder texture named after it.</summary>
	public static class Resources
	{
		/// <summary>
		/// This stub never returns null, unlike Unity, which returns null for a path with no asset
		/// in a Resources folder.
		/// </summary>
		public static Object Load(string path)
		{
			return new Texture2D(1, 1) { name = path };
		}
	}

	/// <summary>Prefs kept in a file (Settings.prefsFile), so they outlive a run, as on a device.</summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;
		private static string loadedFrom;

		private static Dictionary<string, string> Values()
		{
			if (values != null && loadedFrom == Settings.prefsFile) return values;
			loadedFrom = Settings.prefsFile;
			values = new Dictionary<string, string>();
			if (File.Exists(loadedFrom))
			{
				foreach (string line in File.ReadAllLines(loadedFrom))
				{
					string[] parts = line.Split('\t');
					values[Uri.UnescapeDataString(parts[0])] = Uri.UnescapeDataString(parts[1]);
				}
			}
			return values;
		}

		/// <summary>
		/// Every change is written to the file at once, whereas Unity keeps prefs in memory and
		/// writes them on quit or on PlayerPrefs.Save.
		/// </summary>
		private static void Set(string key, string value)
		{
			Values()[key] = value;
			Save();
		}

		private static void Save()
		{
			File.WriteAllLines(loadedFrom, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		private static string Get(string key)
		{
			string value;
			return Values().TryGetValue(key, out value) ? value : null;
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue; }
		public static float GetFloat(string key) { float v; return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Get(key) ?? defaultValue; }

		public static void DeleteKey(string key)
		{
			if (Values().Remove(key)) Save();
		}
	}
}
