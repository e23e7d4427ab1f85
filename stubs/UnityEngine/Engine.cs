// Stand-in for Unity's engine (UnityEngine): Time, Application, Resources, Debug, Screen, Input and keyboard events.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Time
	{
		internal static float s_time;
		internal static float s_deltaTime;
		internal static float s_unscaledDeltaTime;
		internal static float s_realtime;
		internal static int s_frameCount;

		public static float time { get { return s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		/// <summary>
		/// smoothDeltaTime is just deltaTime here, with no smoothing over recent frames as in
		/// Unity.
		/// </summary>
		public static float smoothDeltaTime { get { return s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		/// <summary>
		/// realtimeSinceStartup grows only by the frame steps the host runs, not by wall-clock time
		/// as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return s_realtime; } }
		public static int frameCount { get { return s_frameCount; } }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = dt;
			s_deltaTime = dt * timeScale;
			s_time += s_deltaTime;
			s_realtime += dt;
		}

		internal static void Reset()
		{
			s_time = s_deltaTime = s_unscaledDeltaTime = s_realtime = 0f;
			s_frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum LogType
	{
		Error, Assert, Warning, Log, Exception
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback s_logCallback;
		internal static string s_loadedLevelName = "";
		internal static int s_loadedLevel;
		internal static bool s_quit;
		internal static string s_persistentDataPath;
		internal static readonly List<string> s_openedUrls = new List<string>();
		internal static readonly List<KeyValuePair<string, AsyncOperation>> s_pendingLoads = new List<KeyValuePair<string, AsyncOperation>>();
		internal static readonly HashSet<AsyncOperation> s_additive = new HashSet<AsyncOperation>();

		/// <summary>
		/// Fixed values here: never the editor and always playing, whereas Unity reports the actual
		/// run context.
		/// </summary>
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }
		public static int loadedLevel { get { return s_loadedLevel; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

		public static string persistentDataPath
		{
			get
			{
				string path = s_persistentDataPath ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "HiddenObjectGame");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name) { Queue(name, false); }
		public static AsyncOperation LoadLevelAsync(string levelName) { return Queue(levelName, false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return Queue(levelName, true); }

		private static AsyncOperation Queue(string name, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			if (additive)
			{
				s_additive.Add(op);
			}
			s_pendingLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
			return op;
		}

		public static void Quit() { s_quit = true; }

		/// <summary>
		/// Logs and records the URL instead of opening it in a browser as Unity does.
		/// </summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
			s_openedUrls.Add(url);
		}

		public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj;
			return s_registered.TryGetValue(path, out obj) ? As(obj, systemTypeInstance) : null;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> found = new List<Object>();
			string prefix = path.TrimEnd('/') + "/";
			foreach (KeyValuePair<string, Object> pair in s_registered)
			{
				Object obj = As(pair.Value, systemTypeInstance);
				if ((prefix == "/" || pair.Key.StartsWith(prefix)) && obj != null)
				{
					found.Add(obj);
				}
			}
			return found.ToArray();
		}

		private static Object As(Object obj, Type type)
		{
			if (!obj || type.IsInstanceOfType(obj))
			{
				return obj;
			}
			GameObject go = obj as GameObject;
			return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
		}
	}

	public static class Debug
	{
		internal static readonly List<string> s_lines = new List<string>();

		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }

		internal static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			text = message is Exception ? Regex.Replace(text, @"\r?\n\s+at (System\.Reflection\.|InvokeStub_)[^\n]*", "") : text;
			string line = type == LogType.Log ? text : type + ": " + text;
			s_lines.Add(line);
			Console.WriteLine(line);
			if (Application.s_logCallback != null)
			{
				// The callback always gets an empty stack trace here; Unity passes the message's
				// stack trace.
				Application.s_logCallback(text, "", type);
			}
		}
	}

	public static class Screen
	{
		internal static int s_width = 1024;
		internal static int s_height = 768;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static bool fullScreen { get; set; } = true;
		public static bool showCursor { get; set; } = true;
		public static Resolution currentResolution { get { return new Resolution { width = s_width, height = s_height, refreshRate = 60 }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
			fullScreen = fullscreen;
		}
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		internal static Vector3 s_mousePosition;
		internal static bool s_button;
		internal static bool s_buttonBefore;
		internal static string s_inputString = "";

		/// <summary>
		/// All three report the keys the host sent for this one frame, so a key is down, held and
		/// released at once, unlike Unity, where these report press, hold and release over separate
		/// frames.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return s_keys.Contains(key); }
		public static bool anyKeyDown { get { return s_keys.Count > 0 || GetMouseButtonDown(0); } }
		public static string inputString { get { return s_inputString; } }
		public static Vector3 mousePosition { get { return s_mousePosition; } }
		/// <summary>
		/// Only the left button (0) is modelled; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_button && !s_buttonBefore; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_button && s_buttonBefore; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		BackQuote = 96,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		KeypadEnter = 271,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}

	public enum EventType
	{
		MouseDown = 0, MouseUp = 1, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12, keyDown = KeyDown
	}

	public sealed class Event
	{
		public static Event current { get; set; } = new Event();
		public EventType type { get; set; } = EventType.Repaint;
		public KeyCode keyCode { get; set; }
		public void Use() { type = EventType.Used; }
	}
}
