using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Cheats include the functions typed prior to entering the game along with the spooky glowing in-game panel available
/// on debug builds.
/// </summary>
[AddComponentMenu("")]
public class Cheats : MonoBehaviour {
    /// <summary>
    /// True if cheats are currently enabled.
	/// </summary>
    public static bool m_cheatsEnabled = false;
    
    /// <summary>
    /// When true, the debug panel will appear on screen.
	/// </summary>
    public static bool m_showCheatPanel = false;

    /// <summary>
    /// The multiplier to speed up the game. 2.5 seems to be pretty reasonable.
    /// </summary>
    [SerializeField]
    protected float m_fastForwardRate = 2.5f;
    
    // Whether the current cheat code input sequence is still on track
    protected int m_cheatCodeState = 0;

    // Whether to always show the hint meter as full, because cheating
    protected bool m_alwaysFullHints = false;

    // Scroll position for cheat list (doesn't really need to be saved off)
    protected Vector2 m_cheatListScrollPos;

    // Scroll position for state viewer
    protected Vector2 m_stateViewerScrollPos;
    
    // Scroll position for state loader
    protected Vector2 m_stateLoaderScrollPos;

    // Scroll position for DAGMaster
    protected Vector2 m_dagMasterScrollPos;

    protected Vector2 m_cheatPointA;
    protected Vector2 m_cheatPointB;
    
    // Current state variable search (out of hundreds of variables)
    protected string m_varFilter = string.Empty;

    // Name of state file to write out
    protected string m_dumpName = string.Empty;

    // Whether to auto-teleport after loading a state dump
    protected bool m_autoTeleport = true;

    // The current name to teleport to
    protected string m_nodeName = string.Empty;
    
    // The current filters for DAGMaster
    protected string m_dagName = string.Empty;
    protected string m_dagLoc = string.Empty;
    protected string m_dagVar = string.Empty;

    // Filtered list of state variables (for state viewer)
    protected List<StateVariable> m_stateVarList;

    // State dump file paths (for state loader)
    protected string[] m_stateDumps;
    
    // DAG list for challenge view
    protected List<ChallengeNode> m_dagList;

    // State for the GUIs in the cheat room
    protected enum CheatGUIState {
        NONE,
        STATE_EDITOR,
        STATE_LOADER,
        TELEPORTER,
        DAGMASTER
    }

    // What state cheats should currently be displaying
    protected CheatGUIState m_guiState = CheatGUIState.NONE;

    protected void Awake(){
    }

    /// <summary>
    /// Perform handling of cheats.
	/// </summary>
    protected void Update() {
        // Look for the cheat code to be done!
        if (!m_cheatsEnabled) {
            // Enable cheats by typing 'cheat'!
            if (Input.GetKeyDown(KeyCode.C) && m_cheatCodeState == 0) {
                // Each key advances the state only from the step before it.
                m_cheatCodeState = 1;
            }
            else if (Input.GetKeyDown(KeyCode.H) && m_cheatCodeState == 1) {
                m_cheatCodeState = 2;
            }
            else if (Input.GetKeyDown(KeyCode.E) && m_cheatCodeState == 2) {
                m_cheatCodeState = 3;
            }
            else if (Input.GetKeyDown(KeyCode.A) && m_cheatCodeState == 3) {
                m_cheatCodeState = 4;
            }
            else if (Input.GetKeyDown(KeyCode.T) && m_cheatCodeState == 4) {
                // The flag is static, so cheats stay enabled for every instance and across scene
                // loads once the word is typed.
                Debug.Log("Cheats Enabled. Your score will not be saved.");
                m_cheatsEnabled = true;
            }
            // Reset cheat code sequence
            else if (Input.anyKeyDown && m_cheatCodeState > 0) {
                m_cheatCodeState = 0;
            }
        }

        if (m_cheatsEnabled) {
            // Get all hidden objects
            if (Input.GetKeyDown(KeyCode.Alpha1)) {
                // The 1 key also places details; the panel button only gets hidden objects.
                GetAllHiddenObjects();
                PlaceAllDetails();
            }

            // Refills hint meter
            if (Input.GetKeyDown(KeyCode.Alpha2))
                RefillHint();

            // Toggle cheat GUI
            if (Input.GetKeyDown(KeyCode.BackQuote)) {
                if (m_showCheatPanel)
                    HideCheatPanel();
                else
                    ShowCheatPanel();
            }
        }

        // Keep hints full
        if (m_alwaysFullHints)
            HintStatus.Fullness = 1f;
    }

    /// <summary>
    /// Shows the in-game cheat panel.
	/// </summary>
    protected void ShowCheatPanel() {
        m_showCheatPanel = true;

        // To keep players from messing things up while using the state editor, lock skippability.
        SkippableLockout.Add();

    }

    /// <summary>
    /// Hides the in-game cheat panel.
	/// </summary>
    protected void HideCheatPanel() {
        m_showCheatPanel = false;
        // HideCheatPanel is only reached while the panel is shown, so each Subtract follows
        // exactly one Add.
        SkippableLockout.Subtract();
    }

    /// <summary>
    /// Performs cheat rendering.
	/// </summary>
    protected void OnGUI() {
        if (m_showCheatPanel) {
            // The panel occupies a 240-pixel strip on the right edge. The tool views draw from the
            // top-left corner, so the two do not overlap.
            GUILayout.BeginArea(new Rect(Screen.width - 240, 0f, 240f, Screen.height));
            m_cheatListScrollPos = GUILayout.BeginScrollView(m_cheatListScrollPos);

            if (GUILayout.Button("Get all hidden objects", GUILayout.Height(24)))
                GetAllHiddenObjects();

            if (GUILayout.Button("Refill hint meter", GUILayout.Height(24)))
                RefillHint();

            m_alwaysFullHints = GUILayout.Toggle(m_alwaysFullHints, "Keep hint meter full", GUILayout.Height(24));

            // Open State Editor
            if (GUILayout.Button("State Editor", GUILayout.Height(24))) {
                // Each tool button closes its own view if it is open and otherwise replaces
                // whichever view is showing. Only one view is ever open.
                if (m_guiState == CheatGUIState.STATE_EDITOR)
                    m_guiState = CheatGUIState.NONE;
                else {
                    m_guiState = CheatGUIState.STATE_EDITOR;
                    // The list is rebuilt on opening so it shows current values for the current
                    // filter.
                    RefreshStateVarList();
                }
            }

            // Open State Loader
            if (GUILayout.Button("State Loader", GUILayout.Height(24))) {
                if (m_guiState == CheatGUIState.STATE_LOADER)
                    m_guiState = CheatGUIState.NONE;
                else {
                    m_guiState = CheatGUIState.STATE_LOADER;
                    RefreshStateLoader();
                }
            }

            // Open Teleporter
            if (GUILayout.Button("Teleporter", GUILayout.Height(24))) {
                if (m_guiState == CheatGUIState.TELEPORTER)
                    m_guiState = CheatGUIState.NONE;
                else {
                    m_guiState = CheatGUIState.TELEPORTER;
                }
            }

            // Open DAGMaster
            if (GUILayout.Button("DAGMaster", GUILayout.Height(24))) {
                if (m_guiState == CheatGUIState.DAGMASTER)
                    m_guiState = CheatGUIState.NONE;
                else {
                    m_guiState = CheatGUIState.DAGMASTER;
                }
            }

            // Reload Translations
            if (GUILayout.Button("Reload Translations"))
                LocalText.LoadText();

            // Get all Journal pages
            if (GUILayout.Button("Get All Journal Pages"))
                Journal.GetAllPages();

            // Speed up
            bool fastForwarding = Time.timeScale == m_fastForwardRate;
            // Fast-forward is read from Time.timeScale rather than stored. Any scale other than
            // exactly m_fastForwardRate counts as normal speed, and returning from fast-forward
            // always sets the scale to 1.
            Color prevColor = GUI.color;
            GUI.color = fastForwarding ? Color.yellow : prevColor;
            if (GUILayout.Button(fastForwarding ? "Return to Normal Speed" : "Fast Forward",
                GUILayout.Height(24)))
                Time.timeScale = fastForwarding ? 1 : m_fastForwardRate;
            // The colour is restored so the controls after this button are not tinted.
            GUI.color = prevColor;

            // Close Panel
            if (GUILayout.Button("Close Panel", GUILayout.Height(24))){
                // This button click continues down to the hint system, in other words, we will press a hint with
                // this button click. To get around this, kill the up event before it hits those systems.
                HybridInput.DiscardNextInputUp = true;

                HideCheatPanel();
            }

            GUILayout.EndScrollView();
            GUILayout.EndArea();
        }

        if (m_showCheatPanel && m_guiState == CheatGUIState.STATE_EDITOR) {
            // Guards the first draw in case the view is showing before any refresh has run.
            if (m_stateVarList == null)
                RefreshStateVarList();

            GUILayout.BeginArea(new Rect(0f, 0f, 400, 600));
            GUILayout.BeginVertical(GUI.skin.box);
            m_stateViewerScrollPos = GUILayout.BeginScrollView(m_stateViewerScrollPos);

            // Search box
            GUILayout.BeginHorizontal();
            GUILayout.Label("Find:");

            string oldVarFilter = m_varFilter;
            m_varFilter = GUILayout.TextField(m_varFilter, GUILayout.MinWidth(200f));
            // The list is rebuilt only when the filter text changes, so StateManager.AllVars() is
            // scanned once per edit rather than on every GUI event.
            if (oldVarFilter != m_varFilter)
                RefreshStateVarList();

            GUILayout.FlexibleSpace();
            GUILayout.EndHorizontal();

            // Build List
            const int maxStateResults = 100;
            // At most 100 rows are drawn; the label after the loop reports how many were left out.
            for (int i = 0; i < m_stateVarList.Count && i < maxStateResults; i++) {
                StateVariable var = m_stateVarList[i];

                GUILayout.BeginHorizontal();
                GUILayout.Label(var.name);
                GUILayout.FlexibleSpace();

                System.Type type = var.GetType();
                // The type must match exactly. Any other StateVariable type, subclasses included,
                // gets a name label with no editor.
                if (type == typeof(StateBool)) {
                    StateBool boolVar = (StateBool)var;
                    bool boolVal = boolVar.Value;

                    bool newBoolVal = GUILayout.Toggle(boolVal, string.Empty);

                    // Since we're thinking about it, update too
                    if (newBoolVal != boolVal)
                        boolVar.Value = newBoolVal;
                }
                else if (type == typeof(StateInt)) {
                    StateInt intVar = (StateInt)var;
                    int intVal = intVar.Value;

                    string oldIntBox = intVal.ToString();
                    // The box is rebuilt from the stored value on every draw, so text that fails
                    // to parse is discarded. For example, typing "12a" into a box showing 12
                    // leaves the value at 12, and the box shows "12" again.
                    string newIntBox = GUILayout.TextField(oldIntBox, GUILayout.MinWidth(100f));
                    int newIntVal = intVal;

                    if (int.TryParse(newIntBox, out newIntVal) && newIntVal != intVal)
                        intVar.Value = newIntVal;
                }
                else if (type == typeof(StateString)) {
                    StateString strVar = (StateString)var;
                    string strVal = strVar.Value;

                    string newStrVal = GUILayout.TextField(strVal, GUILayout.MinWidth(100f));

                    // The value is written only when it changes, not on every draw.
                    if (strVal != newStrVal)
                        strVar.Value = newStrVal;
                }
                GUILayout.EndHorizontal();
            }

            if (m_stateVarList.Count > maxStateResults)
                GUILayout.Label("... and " + (m_stateVarList.Count - maxStateResults) + " more results");

            GUILayout.EndScrollView();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        if (m_showCheatPanel && m_guiState == CheatGUIState.STATE_LOADER) {
            GUILayout.BeginArea(new Rect(0f, 0f, 400f, 300f));
            GUILayout.BeginVertical(GUI.skin.box);
            m_stateLoaderScrollPos = GUILayout.BeginScrollView(m_stateLoaderScrollPos);

            // Build dump list
            foreach (string stateDumpPath in m_stateDumps) {
                GUILayout.BeginHorizontal();

                FileInfo dumpFile = new FileInfo(stateDumpPath);

                // Attempt to load business
                if (GUILayout.Button(dumpFile.Name)) {
                    // The file's lines replace the current state. Auto-teleport then loads the
                    // scene named by the location variable of that loaded state.
                    StateManager.LoadStateArray(File.ReadAllLines(stateDumpPath));
                    Debug.Log("Loaded State Array: " + dumpFile.Name);

                    if (m_autoTeleport)
                        Application.LoadLevel(StateManager.CurrentLocationVar().Value);
                }
                if (GUILayout.Button("Del", GUILayout.Width(36f))) {
                    Debug.Log("Deleting State Array: " + dumpFile.Name);
                    File.Delete(stateDumpPath);

                    RefreshStateLoader();
                }

                GUILayout.EndHorizontal();
            }

            GUILayout.EndScrollView();

            // Save new dump input
            GUILayout.BeginHorizontal();
            m_dumpName = GUILayout.TextField(m_dumpName);
            if (GUILayout.Button("Save")) {
                try {
                    // The .dmp extension matches the filter in RefreshStateLoader, so a saved dump
                    // appears in the list. Any exception shows "FAILED" in the name box, and
                    // success shows "SAVED"; either way the name must be retyped before the next
                    // save.
                    File.WriteAllLines(Paths.GameAppDataPath + m_dumpName + ".dmp", StateManager.GetStateArray());
                    m_dumpName = "SAVED";
                    RefreshStateLoader();
                }
                catch {
                    m_dumpName = "FAILED";
                }
            }
            GUILayout.EndHorizontal();

            // Other options
            m_autoTeleport = GUILayout.Toggle(m_autoTeleport, "Auto-Teleport on Load");

            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        // Render teleporter
        if (m_showCheatPanel && m_guiState == CheatGUIState.TELEPORTER) {
            GUILayout.BeginArea(new Rect(0f, 0f, 300, 100f));
            GUILayout.BeginVertical(GUI.skin.box);

            m_nodeName = GUILayout.TextField(m_nodeName);
            // The typed text is passed directly to Application.LoadLevel as a scene name.
            if (GUILayout.Button("Load Node"))
                Application.LoadLevel(m_nodeName);
            
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }

        // Render DAGMaster
        if (m_showCheatPanel && m_guiState == CheatGUIState.DAGMASTER) {
            if (m_dagList == null)
                RefreshDag();

            GUILayout.BeginArea(new Rect(0f, 0f, 400, 600));
            GUILayout.BeginVertical(GUI.skin.box);

            // Filters
            GUILayout.BeginHorizontal();
            GUILayout.Label("Name Filter");
            m_dagName = GUILayout.TextField(m_dagName);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Variable Filter");
            m_dagVar = GUILayout.TextField(m_dagVar);
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Location Filter");
            m_dagLoc = GUILayout.TextField(m_dagLoc);
            if (GUILayout.Button("HERE"))
                m_dagLoc = Application.loadedLevelName;
            // GUI.changed covers every control drawn so far in this pass. That includes the three
            // filter fields and HERE, so any edit to them rebuilds the list.
            if (GUI.changed)
                RefreshDag();
            GUILayout.EndHorizontal();

            m_dagMasterScrollPos = GUILayout.BeginScrollView(m_dagMasterScrollPos);

            foreach (ChallengeNode node in m_dagList) {
                // Green means complete and yellow means its prerequisites are done. Otherwise the
                // colour left over from earlier in the pass is used.
                if (node.Complete)
                    GUI.color = Color.green;
                else if (node.PrerequisitesComplete())
                    GUI.color = new Color(1f, 1f, 0f);

                // Clicking a completed node does nothing.
                if (GUILayout.Button(node.Name) && !node.Complete) {
                    // Attempt to self-complete
                    if (node.PrerequisitesComplete()) {
                        StateManager.StartBatching();
                        node.ForceComplete();
                        StateManager.EndBatching();
                    }
                    // Attempt to force all prereqs
                    else {
                        StateManager.StartBatching();
                        foreach (ChallengeNode child in node.Prerequisites)
                            child.ForceComplete();
                        StateManager.EndBatching();
                    }
                }
                // The colour is reset to white for each node so the next node's colour does not
                // carry over.
                GUI.color = Color.white;
            }

            GUILayout.EndScrollView();
            GUILayout.EndVertical();
            GUILayout.EndArea();
        }
    }

    /// <summary>
    /// Refreshes the state variable list.
	/// </summary>
    protected void RefreshStateVarList() {
        m_stateVarList = new List<StateVariable>();
        foreach (StateVariable state in StateManager.AllVars()) {
            // The match is a case-insensitive substring test, so an empty filter keeps every
            // variable.
            if (state.name.ToLower().Contains(m_varFilter.ToLower()))
                m_stateVarList.Add(state);
        }

        // Sorting uses string.CompareTo, which is culture-aware rather than ordinal.
        m_stateVarList.Sort((x, y) => x.name.CompareTo(y.name));
    }

    /// <summary>
    /// Refreshes the state loader list.
	/// </summary>
    protected void RefreshStateLoader() {
        // Only .dmp files directly in Paths.GameAppDataPath are listed, the same place Save writes
        // to.
        m_stateDumps = Directory.GetFiles(Paths.GameAppDataPath, "*.dmp");
    }
    
    /// <summary>
    /// Refreshes the list of challenge nodes.
	/// </summary>
    protected void RefreshDag() {
        // Recursively iterate through every challenge from the root and filter them.
        List<ChallengeNode> toVisit = new List<ChallengeNode>();
        // This is a breadth-first walk from the root. The visited list keeps a node reachable
        // through several parents from being listed twice.
        List<ChallengeNode> visited = new List<ChallengeNode>();
        // Nodes that pass all three filters are kept in visit order. A null Location passes only
        // when the location filter is empty, and a node whose Vars list is empty never passes the
        // variable filter, even when that filter is empty.
        m_dagList = new List<ChallengeNode>();
        toVisit.Add(ChallengeGraph.Root);

        while (toVisit.Count > 0) {
            ChallengeNode curr = toVisit[0];
            toVisit.RemoveAt(0);

            // Already added
            if (visited.Contains(curr))
                continue;

            // Mark this node as visited and
            // Add children to be visited
            visited.Add(curr);
            // Children are queued before the filters run, so descendants of a filtered-out node
            // are still reached.
            toVisit.AddRange(curr.Children);

            // Check name filter
            if (!curr.Name.ToLower().Contains(m_dagName.ToLower()))
                continue;

            // Check for location filter. If there's no location, nothing gets through
            // If there is a location, just apply the filter
            if (curr.Location == null && m_dagLoc.Length > 0)
                continue;
            else if (curr.Location != null && !curr.Location.ToLower().Contains(m_dagLoc.ToLower()))
                continue;

            // Check for var filter. If any var contains the filter, include
            if (!curr.Vars.Exists(s => s.ToLower().Contains(m_dagVar.ToLower())))
                continue;

            // All conditions are just, so include this node
            m_dagList.Add(curr);
        }
    }

    /// <summary>
    /// Cheat to get all hidden objects.
    /// </summary>
    protected void GetAllHiddenObjects() {
        // The log line is written even when the call below does nothing because the current scene
        // is not a hidden-object scene.
        Debug.Log("Cheated: Getting all hidden objects");
        if (HiddenObjectScene.InHiddenObjectScene())
            HiddenObjectScene.GetAllObjects();
    }

    /// <summary>
    /// Cheat to get all detail objects.
    /// </summary>
    protected void PlaceAllDetails() {
        Debug.Log("Cheated: Placing all details");
        if (DetailPlacementScene.InDetailPlacementScene)
            DetailPlacementScene.PlaceAllDetails();
    }

    protected void RefillHint() {
        Debug.Log("Cheated: Refilling Hint Meter");
        HintStatus.Fullness = 1f;
    }
}
