// Stand-in for Unity's engine (UnityEngine): EngineHost is the host that does Unity's part here. It registers scenes and
// Resources, runs frames (time, Start/Update/coroutines/LateUpdate/OnGUI, destroys, scene loads) and feeds input to the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 30f;
		private static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		private static readonly List<string> s_sceneOrder = new List<string>();
		private static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		private static Vector2 s_mouse;
		private static bool s_button;
		private static string s_typed;
		private static string s_click;
		private static readonly Dictionary<int, float> s_sliders = new Dictionary<int, float>();
		private static bool s_quitSent;

		public static IReadOnlyList<string> GuiLines { get { return GUI.s_lines.ToArray(); } }
		public static IReadOnlyList<string> LogLines { get { return Debug.s_lines.ToArray(); } }
		public static IReadOnlyList<string> OpenedUrls { get { return Application.s_openedUrls.ToArray(); } }
		public static bool QuitRequested { get { return Application.s_quit; } }
		public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.s_persistentDataPath = value; } }

		public static void RegisterScene(string name, Action build)
		{
			if (!s_scenes.ContainsKey(name))
			{
				s_sceneOrder.Add(name);
			}
			s_scenes[name] = build;
		}

		// A GameObject or component registered here becomes an inactive template outside the scene; Instantiate makes live copies.
		public static void RegisterResource(string path, Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			if (go != null)
			{
				GameObject root = go.transform.root.gameObject;
				bool was = root.activeInHierarchy;
				root.m_template = true;
				if (was)
				{
					root.ActivationChanged(false);
				}
			}
			Resources.s_registered[path] = obj;
		}

		public static void ClearResources() { Resources.s_registered.Clear(); }

		// A template GameObject for prefabs: its scripts get no Awake until it is instantiated.
		public static GameObject Prefab(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.m_template = true;
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
			return go;
		}

		// Runs build like a scene load does: Awake/OnEnable of what it creates wait until it has returned.
		public static void Build(Action build)
		{
			MonoBehaviour.s_deferDepth++;
			try
			{
				build();
			}
			finally
			{
				MonoBehaviour.s_deferDepth--;
			}
			if (MonoBehaviour.s_deferDepth == 0)
			{
				while (MonoBehaviour.s_deferred.Count > 0)
				{
					MonoBehaviour b = MonoBehaviour.s_deferred[0];
					MonoBehaviour.s_deferred.RemoveAt(0);
					b.Activate();
				}
			}
		}

		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			ProcessLoads();
		}

		public static void SetMouse(Vector2 screenPos, bool buttonDown)
		{
			s_mouse = screenPos;
			s_button = buttonDown;
		}

		public static void Click(string buttonText) { s_click = GUI.Show(buttonText); }
		public static void Type(string text) { s_typed = (s_typed ?? "") + text; }
		public static void Key(KeyCode key) { s_keys.Add(key); }
		public static void SetSlider(int index, float value) { s_sliders[index] = value; }

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Ceiling(seconds / FrameTime - 0.001f); i > 0; i--)
			{
				Frame();
			}
		}

		public static void Frame()
		{
			Time.Advance(FrameTime);
			Input.s_keys.Clear();
			Input.s_keys.UnionWith(s_keys);
			Input.s_buttonBefore = Input.s_button;
			Input.s_button = s_button;
			Input.s_mousePosition = s_mouse;
			Input.s_inputString = s_typed ?? "";
			KeyCode key = KeyCode.None;
			foreach (KeyCode k in s_keys)
			{
				key = k;
			}
			GUI.s_click = s_click;
			GUI.s_typed = s_typed != null ? GUI.s_typed + s_typed : GUI.s_typed;
			foreach (KeyValuePair<int, float> pair in s_sliders)
			{
				GUI.s_sliders[pair.Key] = pair.Value;
			}
			s_keys.Clear();
			s_typed = s_click = null;
			s_sliders.Clear();

			List<MonoBehaviour> scripts = new List<MonoBehaviour>(MonoBehaviour.s_all);
			foreach (MonoBehaviour b in scripts)
			{
				if (b.Running && !b.m_started)
				{
					b.m_started = true;
					MonoBehaviour.Call(b, "Start", null, false);
				}
			}
			// Unlike Unity, every frame lasts exactly FrameTime and no FixedUpdate is sent.
			Send(scripts, "Update");
			Coroutine.RunAll();
			Send(scripts, "LateUpdate");
			GUI.Pass(scripts.FindAll(b => b.m_started), key);
			Object.ProcessDestroys();
			if (Application.s_quit && !s_quitSent)
			{
				s_quitSent = true;
				// OnApplicationQuit goes out at the end of the frame and frames keep running
				// afterwards, whereas a Unity player then closes.
				Send(new List<MonoBehaviour>(MonoBehaviour.s_all), "OnApplicationQuit");
			}
			ProcessLoads();
			MonoBehaviour.s_all.RemoveAll(b => b.m_destroyed);
		}

		private static void Send(List<MonoBehaviour> scripts, string message)
		{
			foreach (MonoBehaviour b in scripts)
			{
				if (b.Running && b.m_started)
				{
					MonoBehaviour.Call(b, message, null, false);
				}
			}
		}

		private static void ProcessLoads()
		{
			while (Application.s_pendingLoads.Count > 0)
			{
				KeyValuePair<string, AsyncOperation> load = Application.s_pendingLoads[0];
				Application.s_pendingLoads.RemoveAt(0);
				bool additive = Application.s_additive.Remove(load.Value);
				if (!additive)
				{
					foreach (GameObject go in GameObject.s_all.ToArray())
					{
						if (!go.m_destroyed && go.transform.parent == null && !go.m_keep && !go.m_template)
						{
							go.DestroyNow();
						}
					}
					Application.s_loadedLevelName = load.Key;
					// The level index is the scene's registration order, in place of Unity's
					// build-settings index; an unregistered name gives -1.
					Application.s_loadedLevel = s_sceneOrder.IndexOf(load.Key);
				}
				Action build;
				if (s_scenes.TryGetValue(load.Key, out build))
				{
					Build(build);
				}
				else
				{
					// An unregistered scene still unloads the current one and leaves an empty
					// scene with a warning; Unity instead logs an error and keeps the current
					// scene.
					Debug.LogWarning("Scene '" + load.Key + "' is not registered: loaded an empty scene.");
				}
				if (!additive)
				{
					foreach (MonoBehaviour b in MonoBehaviour.s_all.ToArray())
					{
						if (!b.m_destroyed && b.gameObject.activeInHierarchy)
						{
							MonoBehaviour.Call(b, "OnLevelWasLoaded", Application.s_loadedLevel, true);
						}
					}
				}
				load.Value.isDone = true;
			}
		}

		// Destroys every object (DontDestroyOnLoad ones and templates too) and clears scenes, resources, input, logs and time.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.s_all.ToArray())
			{
				if (!go.m_destroyed && go.transform.parent == null)
				{
					go.DestroyNow();
				}
			}
			GameObject.s_all.Clear();
			MonoBehaviour.s_all.Clear();
			MonoBehaviour.s_deferred.Clear();
			MonoBehaviour.s_deferDepth = 0;
			Coroutine.s_running.Clear();
			Object.s_toDestroy.Clear();
			Object.s_delayed.Clear();
			s_scenes.Clear();
			s_sceneOrder.Clear();
			s_keys.Clear();
			s_sliders.Clear();
			s_mouse = Vector2.zero;
			s_button = s_quitSent = false;
			s_typed = s_click = null;
			Resources.s_registered.Clear();
			Application.s_pendingLoads.Clear();
			Application.s_additive.Clear();
			Application.s_openedUrls.Clear();
			Application.s_loadedLevelName = "";
			Application.s_loadedLevel = 0;
			Application.s_quit = false;
			Application.s_logCallback = null;
			Application.s_persistentDataPath = null;
			Input.s_keys.Clear();
			Input.s_button = Input.s_buttonBefore = false;
			Input.s_mousePosition = Vector3.zero;
			Input.s_inputString = "";
			Screen.SetResolution(1024, 768, true);
			Screen.showCursor = true;
			GUI.Reset();
			Time.Reset();
			Debug.s_lines.Clear();
		}
	}
}
