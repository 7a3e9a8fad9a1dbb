// Stand-in for Unity's runtime services (not Unity itself): Time, Screen, Input, Debug,
// PlayerPrefs (one text file), Resources (text files under Application.dataPath/Resources),
// Application, SceneManager, Camera, renderers, sprites, materials, audio (no sound) and
// TextAsset. Everything the host sets is a plain static property; Player.Reset puts it back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>Game time: 0.02 s more each Player.Step.</summary>
		public static float time { get; internal set; }
		public static float deltaTime { get { return Player.FrameTime; } }
	}

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
	}

	public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
	}

	/// <summary>All input comes from the host: mousePosition, SetMouseButton, PressKey, touches.</summary>
	public static class Input
	{
		static readonly bool[] buttons = new bool[3];
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		static Touch[] touchArray = new Touch[0];

		public static Vector3 mousePosition { get; set; }
		public static bool GetMouseButton(int button) { return button >= 0 && button < buttons.Length && buttons[button]; }
		public static void SetMouseButton(int button, bool isDown) { buttons[button] = isDown; }

		/// <summary>GetKeyDown(key) is true during the next Step only.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		public static int touchCount { get; set; }
		/// <summary>touchCount entries: the ones set, then default touches (fingerId 0).</summary>
		public static Touch[] touches
		{
			get
			{
				Touch[] result = new Touch[Math.Max(touchCount, 0)];
				Array.Copy(touchArray, result, Math.Min(touchArray.Length, result.Length));
				return result;
			}
			set { touchArray = value ?? new Touch[0]; }
		}

		internal static void BeginFrame()
		{
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			Array.Clear(buttons, 0, buttons.Length);
			pressed.Clear();
			down.Clear();
			touchCount = 0;
			touchArray = new Touch[0];
		}
	}

	/// <summary>Lines go to Player.Log (and the console when Player.Echo).</summary>
	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Player.Write(Text(message)); }
		public static void LogError(object message) { Player.Write("Error: " + Text(message)); }
		public static void LogException(Exception exception) { Player.Write("Exception: " + exception); }
	}

	/// <summary>Kept in one text file at PlayerPrefs.path, read when first used, written on every
	/// change. A line is kind (i, f or s), key and value, tab-separated, with \ tab and newlines escaped.</summary>
	public static class PlayerPrefs
	{
		static string filePath = "playerprefs.txt";
		static Dictionary<string, object> values;

		public static string path
		{
			get { return filePath; }
			set { filePath = value; values = null; }
		}

		internal static void Unload() { values = null; }

		static Dictionary<string, object> Data
		{
			get
			{
				if (values == null) Load();
				return values;
			}
		}

		static void Load()
		{
			values = new Dictionary<string, object>();
			if (!File.Exists(filePath)) return;
			foreach (string line in File.ReadAllLines(filePath))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i") values[key] = int.Parse(value, CultureInfo.InvariantCulture);
				else if (parts[0] == "f") values[key] = float.Parse(value, CultureInfo.InvariantCulture);
				else values[key] = value;
			}
		}

		static void Write()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in values)
			{
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				lines.Add(kind + "\t" + Escape(pair.Key) + "\t" + Escape(value));
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(filePath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllLines(filePath, lines);
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				}
				else sb.Append(c);
			}
			return sb.ToString();
		}

		public static bool HasKey(string key) { return Data.ContainsKey(key); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is int i ? i : defaultValue;
		}
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is float f ? f : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Data.TryGetValue(key, out v) && v is string s ? s : defaultValue;
		}

		public static void SetInt(string key, int value) { Data[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Data[key] = value; Write(); }
		public static void SetString(string key, string value) { Data[key] = value ?? ""; Write(); }

		public static void Save() { }
	}

	public static class Resources
	{
		/// <summary>A TextAsset from Application.dataPath/Resources/path.txt (or .bytes); null if missing.</summary>
		public static Object Load(string path)
		{
			foreach (string ext in new[] { ".txt", ".bytes" })
			{
				string file = Application.dataPath + "/Resources/" + path + ext;
				if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		/// <summary>The folder that holds Resources/; the current directory by default.</summary>
		public static string dataPath { get; set; } = Directory.GetCurrentDirectory();
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>The last URL given to OpenURL.</summary>
		public static string lastURL { get; private set; }

		public static void OpenURL(string url)
		{
			lastURL = url;
			Debug.Log("OpenURL " + url);
		}

		/// <summary>Sets Player.HasQuit, which stops Player.Run.</summary>
		public static void Quit()
		{
			Player.HasQuit = true;
			Debug.Log("Quit");
		}

		internal static void Reset()
		{
			dataPath = Directory.GetCurrentDirectory();
			platform = RuntimePlatform.Android;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			lastURL = null;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

		/// <summary>The first enabled Camera on an active object in the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Player.cameras)
					if (!c.destroyed && c.enabled && Player.IsLive(c.gameObject)) return c;
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>A blank placeholder with a name.</summary>
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
		public static Sprite Create(string name) { return new Sprite(name); }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Material(string name) { this.name = name; }
		public Material(Material source) { name = source.name; color = source.color; }
	}

	/// <summary>No sound: Play counts and sets isPlaying until Stop.</summary>
	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public int playCount { get; private set; }
		public void Play() { playCount++; isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public byte[] bytes { get { return data; } }
		public string text { get { return Encoding.UTF8.GetString(data); } }
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads at the end of the frame; a scene the host did not register throws at once.</summary>
		public static void LoadScene(string sceneName) { Player.RequestLoad(sceneName); }
	}
}
