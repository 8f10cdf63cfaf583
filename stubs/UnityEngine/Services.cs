// Stand-in for the Unity engine's services: time, random numbers, logging, input, camera, screen,
// application, PlayerPrefs and Resources. Members marked "driver" are for the start program and tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		static float s_DeltaTime;
		static float s_UnscaledDeltaTime;
		static int s_FrameCount;

		public static float timeScale = 1f;
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float time { get { return (float)s_Time; } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void Advance(float seconds)
		{
			s_UnscaledDeltaTime = seconds;
			s_DeltaTime = seconds * timeScale;
			s_Time += s_DeltaTime;
			s_FrameCount++;
		}

		internal static void ResetTime()
		{
			s_Time = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0;
			s_FrameCount = 0;
			timeScale = 1f;
		}
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		/// <summary>
		/// The maximum is excluded.
		/// </summary>
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }

		/// <summary>
		/// The maximum is included.
		/// </summary>
		public static float Range(float min, float max)
		{
			const int steps = (1 << 24) - 1;
			return min + (max - min) * (s_Random.Next(0, steps + 1) / (float)steps);
		}
	}

	public static class Debug
	{
		public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class Input
	{
		static Vector3 s_MousePosition;
		static bool s_Button, s_PreviousButton, s_ButtonDown, s_ButtonUp;
		static readonly HashSet<KeyCode> s_PressedKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get { return s_MousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && s_Button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_ButtonDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_ButtonUp; }
		public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

		/// <summary>
		/// Driver: the mouse in screen pixels, origin bottom-left.
		/// </summary>
		public static void SetMousePosition(float x, float y) { s_MousePosition = new Vector3(x, y, 0); }

		/// <summary>
		/// Driver: holds or releases the left button; the next frame sees the edge.
		/// </summary>
		public static void SetMouseButton(bool held) { s_Button = held; }

		/// <summary>
		/// Driver: the key reads as pressed during the next frame.
		/// </summary>
		public static void PressKey(KeyCode key) { s_PressedKeys.Add(key); }

		internal static void BeginFrame()
		{
			s_ButtonDown = s_Button && !s_PreviousButton;
			s_ButtonUp = !s_Button && s_PreviousButton;
			s_KeysDown.UnionWith(s_PressedKeys);
			s_PressedKeys.Clear();
		}

		internal static void EndFrame()
		{
			s_PreviousButton = s_Button;
			s_ButtonDown = s_ButtonUp = false;
			s_KeysDown.Clear();
		}

		internal static void ResetInput()
		{
			s_MousePosition = Vector3.zero;
			s_Button = s_PreviousButton = false;
			s_PressedKeys.Clear();
			EndFrame();
		}
	}

	/// <summary>
	/// Screen pixels equal world units, so the camera's conversions are the identity.
	/// </summary>
	public class Camera : Behaviour
	{
		static readonly List<Camera> s_Cameras = new List<Camera>();

		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 1f;

		public Camera() { s_Cameras.Add(this); }

		public static Camera main
		{
			get
			{
				s_Cameras.RemoveAll(c => c.m_Destroyed);
				return s_Cameras.Find(c => c.enabled && c.gameObject.activeInHierarchy && !c.gameObject.IsAsset);
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static float dpi = 0;

		public static void SetResolution(int w, int h, bool fullscreen)
		{
			width = w;
			height = h;
		}
	}

	public enum SystemLanguage
	{
		English,
		German,
		Portuguese,
		Spanish,
		French,
	}

	public static class Application
	{
		/// <summary>
		/// Driver: set by Quit for the start program to read.
		/// </summary>
		public static bool quitRequested;

		/// <summary>
		/// Driver: settable, English unless changed.
		/// </summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;

		public static void Quit() { quitRequested = true; }

		/// <summary>
		/// The folder named by PERSISTENT_DATA_PATH, else the program's own folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return string.IsNullOrEmpty(path) ? AppContext.BaseDirectory : path;
			}
		}

		internal static void ResetApplication()
		{
			quitRequested = false;
			systemLanguage = SystemLanguage.English;
			Screen.SetResolution(1280, 720, true);
			Screen.dpi = 0;
			Random.InitState(0);
		}
	}

	/// <summary>
	/// Kept in memory, written to a file under persistentDataPath on Save and read back on first use.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
		static bool s_Loaded;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (!s_Loaded)
				{
					s_Loaded = true;
					s_Values.Clear();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
								s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
						}
					}
				}
				return s_Values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void SetInt(string key, int value) { Values[key] = "i" + value; }
		public static void SetString(string key, string value) { Values[key] = "s" + value; }
		public static void DeleteAll() { Values.Clear(); }

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out string v) && v.StartsWith("i") ? int.Parse(v.Substring(1)) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out string v) && v.StartsWith("s") ? v.Substring(1) : defaultValue;
		}

		public static void Save()
		{
			StringBuilder text = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Values)
				text.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, text.ToString());
		}

		internal static void ResetMemory()
		{
			s_Values.Clear();
			s_Loaded = false;
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s)
		{
			StringBuilder result = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					result.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else
				{
					result.Append(s[i]);
				}
			}
			return result.ToString();
		}
	}

	public class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string text) { this.text = text; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

		/// <summary>
		/// Driver: makes an asset loadable under the path.
		/// </summary>
		public static void Register(string path, Object asset) { s_Assets[path] = asset; }

		/// <summary>
		/// Registered assets first, then text files shipped beside the program under Resources/.
		/// </summary>
		public static Object Load(string path)
		{
			if (s_Assets.TryGetValue(path, out Object asset))
				return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = path } : null;
		}
	}
}
