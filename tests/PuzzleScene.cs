// The set-up the puzzle tests (PuzzleTests, PuzzleTests2, PuzzleTests3) share: state variables, the queues that set them, the meta-states of a
// puzzle's location, the parts a player taps, the start scene they are built in, and the HUD's inventory tray.
using System;
using UnityEngine;

static class PuzzleScene
{
	public static T Var<T>(string name) where T : ScriptableObject
	{
		T variable = ScriptableObject.CreateInstance<T>();
		variable.name = name;
		return variable;
	}

	public static StateBool Bool(string name)
	{
		return Var<StateBool>(name);
	}

	// A queue that sets variable, as a puzzle's completion, goal, failure, activation or between-levels queue does.
	public static ActionQueue Sets(StateBool variable)
	{
		StateVariableSetter setter = new StateVariableSetter();
		setter.m_bool = variable;
		SetStateVarsAction action = new GameObject("Set " + variable.name).AddComponent<SetStateVarsAction>();
		action.m_sets = new[] { setter };
		ActionQueue queue = new GameObject("On " + variable.name).AddComponent<ActionQueue>();
		queue.m_actions = new ActionQueueElement[] { action };
		queue.m_requiresProfileLock = true;
		return queue;
	}

	// Meta-states of the puzzle's location: 1 zoomed in (once zoomed is set, if given), 2 once done is set. Uses the MetaState go already
	// has (a GlassSafeWheel requires one), else adds one.
	public static void Meta(GameObject go, StateBool done, StateBool zoomed = null)
	{
		Func<StateBool, MetaStateInfo> when = variable =>
		{
			MetaStateInfo info = new MetaStateInfo();
			StateVariableChecker check = new StateVariableChecker();
			check.m_bool = variable;
			info.m_conditions = variable != null ? new[] { check } : new StateVariableChecker[0];
			return info;
		};
		(go.GetComponent<MetaState>() ?? go.AddComponent<MetaState>()).m_states = new[] { new MetaStateInfo(), when(zoomed), when(done) };
	}

	// Something the player taps: a 50-unit collider at (x, y), under parent, with the given scripts.
	public static GameObject Part(string name, float x, float y, Transform parent, params Type[] scripts)
	{
		GameObject go = new GameObject(name, typeof(BoxCollider));
		go.transform.position = new Vector3(x, y, 0);
		go.transform.localScale = new Vector3(50, 50, 1);
		go.transform.parent = parent;
		foreach (Type type in scripts)
		{
			go.AddComponent(type);
		}
		return go;
	}

	public static T Make<T>(string name, params object[] fieldsAndValues) where T : Component
	{
		T script = new GameObject(name).AddComponent<T>();
		Set(script, fieldsAndValues);
		return script;
	}

	/// <summary>
	/// fieldsAndValues alternates field name and value, so its length must be even.
	/// </summary>
	public static void Set(object target, params object[] fieldsAndValues)
	{
		for (int i = 0; i < fieldsAndValues.Length; i += 2)
		{
			TitleScene.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
		}
	}

	// The start scene with the HUD (hint meter, fanfare, tray) puzzles report to, then what build makes.
	public static void Play(System.Action build)
	{
		Game.StartAs("Alice");
		Game.Play(delegate
		{
			// The HUD is registered before build, so Node finds it once the build is done.
			Tray();
			build();
		});
	}

	// A closed zoom-up holding root; open, its camera fills the screen with the main camera's view.
	public static Zoomup ZoomupOf(GameObject root)
	{
		// The object stays inactive while the Zoomup's fields are filled, so its Awake and
		// OnEnable run with them already set.
		GameObject go = new GameObject("Zoomup", typeof(Camera));
		go.SetActive(false);
		go.camera.orthographic = true;
		go.camera.orthographicSize = Camera.main.orthographicSize;
		go.transform.position = Camera.main.transform.position;
		Zoomup zoomup = go.AddComponent<Zoomup>();
		zoomup.m_origin = zoomup.m_root = root.transform;
		zoomup.m_frame = new GameObject("Frame").transform;
		zoomup.m_blocker = new GameObject("Blocker");
		// The open rectangle covers the whole screen. Together with the matching size and
		// position, the zoom-up camera shows the main camera's view.
		zoomup.m_openRect = new Rect(0, 0, Screen.width, Screen.height);
		go.SetActive(true);
		return zoomup;
	}

	/// <summary>
	/// settle is the time run after the tap so that what it started can finish.
	/// </summary>
	public static void Tap(GameObject go, float settle = 0.5f)
	{
		Game.Tap(go);
		EngineHost.Run(settle);
	}

	public static void Tap(Component piece, float settle = 0.5f)
	{
		Tap(piece.gameObject, settle);
	}

	// The HUD (the example's GameInitPrefabs) with its tray holding items: Node adds it when the scene's build is done.
	public static void Tray(params InventoryItem[] items)
	{
		EngineHost.RegisterResource("GameInitPrefabs/HUD", GameScene.Hud(items));
	}
}
