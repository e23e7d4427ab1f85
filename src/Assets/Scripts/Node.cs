/*
 * Per-scene component that marks a navigable location. The first node to wake in a run
 * instantiates the title-init prefab sets. The first node that is not title-only also instantiates
 * the game-init prefabs and loads the current profile; static flags keep each step to once per
 * run. Each node records itself as current, writes its name to the current-location state and may
 * save; on Start it starts its audio, sets the GUI state and prompts a first responder. LoadNode
 * freezes time during the level load, and the outgoing node's OnDestroy restores the saved time
 * scale.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Node/Node")]
public class Node : MonoBehaviour
{
	public const int kNodeBGMPriority = 0;
	public const int kNodeAmbientPriority = 0;

	private const string kEngineTitleInitPrefabPath = "EngineTitleInitPrefabs";
	private const string kTitleInitPrefabPath = "TitleInitPrefabs";
	private const string kPlatformTitleInitPrefabPath = "PlatformTitleInitPrefabs";
	private const string kGameInitPrefabPath = "GameInitPrefabs";

	public AudioClip m_BGM;
	public AudioClip m_ambient;
	public bool m_sceneHasGUI = true;

	public bool m_titleInitOnly = false;
	public bool m_saveOnArrival = true;

	public PromptableLauncher m_firstResponder;

	public Collider m_backHotspot;

	private static bool s_titleInitDone = false;
	private static bool s_gameInitDone = false;

	private static Node s_currentNode = null;

	public static Node CurrentNode
	{
		get
		{
			return s_currentNode;
		}
	}

    /// <summary>
    /// Name requested by the last load call, used when the loaded scene reports an empty name.
    /// </summary>
    private static string s_nextNodeName = string.Empty;
    /// <summary>
    /// Null until the first load call. It is not cleared after restoring, so each later node
    /// teardown restores the same value until the next load saves a new one.
    /// </summary>
    private static float? m_oldTimeScale = null;
    /// <summary>
    /// Time scale drops to zero before the load, and the node being replaced puts it back in
    /// OnDestroy.
    /// </summary>
    public static void LoadNode( string nodeName ) {
        s_nextNodeName = nodeName;
        m_oldTimeScale = Time.timeScale;
        Time.timeScale = 0;
        Application.LoadLevel(nodeName);
    }

    public static IEnumerator LoadNodeAsync(string nodeName)
    {
        s_nextNodeName = nodeName;
        m_oldTimeScale = Time.timeScale;
        Time.timeScale = 0;

        Debug.Log("Loading it up!");
        yield return Application.LoadLevelAsync(nodeName);
    }

	public string NodeName
	{
		get;
		protected set;
	}

	public Collider BackHotspot
	{
		get
		{
			return m_backHotspot;
		}
	}

	private void Awake()
	{
		// Runs before the profile save below, because game init is the step that loads the current
		// profile.
		InitializeSceneIfNecessary();
		
		s_currentNode = this;

		NodeName = Application.loadedLevelName;
		if (NodeName == string.Empty)
		{
			NodeName = s_nextNodeName;
		}

		StateManager.CurrentLocationVar().Value = NodeName;

		if (m_saveOnArrival && ProfileManager.CurrentProfile != null)
		{
			ProfileManager.CurrentProfile.Save();
			Debug.Log("Saved at location " + NodeName + ".");
		}
	}

	private void InitializeSceneIfNecessary()
	{
		// do common-scene initialization things if necessary
		if ( !s_titleInitDone )
		{
			// if we're not in the editor and are in debug build use custom error display/stack trace format
			if ( Debug.isDebugBuild && !Application.isEditor )
			{
				Application.RegisterLogCallback(ErrorDisplay.LogHandler);
				Debug.Log("Log Handler Installed");
			}

			AddAllToScene(kEngineTitleInitPrefabPath);			
			AddAllToScene(kPlatformTitleInitPrefabPath);			
			AddAllToScene(kTitleInitPrefabPath);			
			s_titleInitDone = true;

			// Reaching a game node before any title init means play started in a game scene, so a
			// test profile is chosen before the game-init step loads it.
			if ( !m_titleInitOnly )
			{				
				Debug.Log("Jumped into game level, using testing profile.");
				ProfileManager.UseTestProfile();
			}
		}

		// do game level initialization things if necessary
		if ( !s_gameInitDone && !m_titleInitOnly )
		{
			AddAllToScene(kGameInitPrefabPath);

			ProfileManager.CurrentProfile.Load();

			s_gameInitDone = true;
		}
		
	}

	/// <summary>
	/// Instantiates every Transform asset under the given Resources folder, so a prefab placed
	/// there appears in the first initialized scene.
	/// </summary>
	private void AddAllToScene(string resourcesPath)
	{
		Object[] prefabs = Resources.LoadAll(resourcesPath, typeof(Transform));
		for (int i = 0; i < prefabs.Length; ++i)
		{
			Instantiate(prefabs[i]);
		}
	}

	private void Start()
	{
		if(m_BGM != null)
		{
			AudioManager.PlayBGM(m_BGM, kNodeBGMPriority);
		}

		// Ambient audio is passed even when null, while BGM is passed only when set.
		AudioManager.PlayAmb(m_ambient, kNodeAmbientPriority);

		if (m_sceneHasGUI)
		{
			GameGUIManager.Visible = true;
			GameGUIManager.Interactive = true;
		}
		else
		{
			GameGUIManager.Visible = false;
			GameGUIManager.Interactive = false;
		}

		if (m_firstResponder != null)
		{
			ActionQueue firstResponderQueue = m_firstResponder.ReadyActionQueue;
			if (firstResponderQueue != null)
			{						
				m_firstResponder.Prompt();
			}
		}

		// Example: node "Hall" sets the state "visited Hall" to true, but only if that variable
		// exists as a StateBool.
		StateBool visitedNodeVar = StateManager.FindVariable("visited " + NodeName) as StateBool;
		if (visitedNodeVar != null)
		{
			visitedNodeVar.Value = true;
		}
	}

	private void OnDestroy()
	{
		if (Application.isPlaying)
		{
			float? unscale = m_oldTimeScale;
			if (unscale.HasValue)
				Time.timeScale = unscale.Value;
		}

		AudioManager.CancelBGM(m_BGM);
		AudioManager.CancelAmb(m_ambient);
	}
}
