/*
 * Runs a puzzle where plugs are dropped into sockets: plugs call the static TryConnect and
 * TryDisconnect, which reach the single registered instance. Each link is stored in a state string
 * with one character per plug, so Start can rebuild the links on load. Every connect or disconnect
 * updates both link fields, refreshes the lights, tries completion and rewrites the string. Update
 * turns the puzzle active once every requirement flag is true, and completion is only checked
 * while active.
 */
using UnityEngine;

[AddComponentMenu("Activity/Wire Connect/Puzzle")]
public class WireConnectPuzzle : Puzzle
{
    /// <summary>
    /// Shared by the static entry points; set in Start or OnEnable and cleared in OnDisable.
    /// </summary>
    protected static WireConnectPuzzle m_instance;

    // Gets the active wire connect puzzle instance
    public WireConnectPuzzle Current
    {
        get
        {
            return m_instance;
        }
    }

    public WireConnectPlug[] m_plugs;
    public WireConnectSocket[] m_sockets;
    public WireConnectLight[] m_lights;
    /// <summary>
    /// One char per plug: a space for unplugged, else 'a' plus the socket index, so "c b" means
    /// plug 0 in socket 2, plug 1 free, plug 2 in socket 1.
    /// </summary>
    public StateString m_connectedPlugVar;
    /// <summary>
    /// Largest x/y distance from plug to socket centre that still counts as a drop into it.
    /// </summary>
    public float m_connectDistance = 20;
    public ParticleEmitter m_sparkParticles;
    public AudioClip[] m_placementSounds;
    public AudioClip[] m_placementFailSounds;
    public AudioClip[] m_disconnectSounds;
    public AudioClip[] m_lightOnSounds;
    public Collider m_blocker;
    public StateBool[] m_requirementsVars;

    /// <summary>
    /// Pads the stored string on the left with spaces and cuts it to the plug count, e.g. "b" with
    /// three plugs becomes "  b", then restores each recorded link without placement sounds and
    /// updates the lights.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        // Check singleton
        if (m_instance && m_instance != this)
            Debug.LogError("More than one instance of WireConnectPuzzle");
        else
            m_instance = this;

        // Initialize variable...
        if (m_connectedPlugVar.Value.Length != m_plugs.Length)
            m_connectedPlugVar.Value = m_connectedPlugVar.Value.PadLeft(m_plugs.Length).Substring(0, m_plugs.Length);

        // Connect all the plugs
        for (int i = 0; i < m_connectedPlugVar.Value.Length; i++)
            if (m_connectedPlugVar.Value[i] != ' ')
                ConnectPlugToSocket(m_plugs[i], m_sockets[m_connectedPlugVar.Value[i] - 'a']);

        // Check if any lights should turn on...
        CheckLights();
    }

    /// <summary>
    /// Only fills an empty slot, so a second enabled puzzle does not take over the instance.
    /// </summary>
    protected void OnEnable()
    {
        // The instance whenever enabled: Start runs only once
        if (!m_instance)
            m_instance = this;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        m_instance = null;
    }

    // Attempts to connect the specified plug to the appropriate socket
    public static void TryConnect(WireConnectPlug plug)
    {
        if (!m_instance)
        {
            Debug.LogError("WireConnectPuzzle.TryConnect() called with no puzzle instance.");
            return;
        }
        m_instance._TryConnect(plug);
    }

    // Attempts to disconnect the specified plug from the appropriate socket
    public static void TryDisconnect(WireConnectPlug plug)
    {
        if (!m_instance)
        {
            Debug.LogError("WireConnectPuzzle.TryDisconnect() called with no puzzle instance.");
            return;
        }
        m_instance._TryDisconnect(plug);
    }

    protected void _TryConnect(WireConnectPlug plug)
    {
        Vector3 plugPos = plug.transform.position;

        // Find the first available socket within distance
        for (int i = 0; i < m_sockets.Length; i++)
        {
            Vector3 socketPosition = m_sockets[i].transform.position;
            // Flattens z so only x/y distance counts; e.g. offsets of 12 and 16 give 20, which is
            // not under the default 20, so no connect.
            socketPosition.z = plugPos.z;
            // Occupied sockets are passed over and the first free socket in array order wins.
            if (m_sockets[i].m_currentPlug == null && Vector3.Distance(socketPosition, plugPos) < m_connectDistance)
            {
                // Play sparks
                if (System.Array.IndexOf(plug.m_targetSockets, m_sockets[i]) >= 0)
                {
                    m_sparkParticles.transform.position = socketPosition;
                    m_sparkParticles.Emit();
                    AudioManager.PlaySFX(m_placementSounds);
                }
                else
                {
                    // A wrong socket still takes the plug; only the sound differs, and completion
                    // then fails.
                    AudioManager.PlaySFX(m_placementFailSounds);
                }

                // Connect to the socket
                ConnectPlugToSocket(plug, m_sockets[i]);
                break;
            }
        }
    }

    /// <summary>
    /// Links both sides before CheckLights and TryComplete, since both read m_currentSocket; the
    /// state char is written last, e.g. socket index 2 stores 'c'.
    /// </summary>
    protected void ConnectPlugToSocket(WireConnectPlug plug, WireConnectSocket socket)
    {
        // Snap the plug to the socket position and check for puzzle completion
        Vector3 socketPosition = socket.transform.position;
        socketPosition.z = plug.transform.position.z;
        plug.m_currentSocket = socket;
        socket.m_currentPlug = plug;
        plug.transform.position = socketPosition;
        plug.HideJack();
        CheckLights();
        TryComplete();

        // Update puzzle state
        char[] chars = m_connectedPlugVar.Value.ToCharArray();
        chars[GetPlugIndex(plug)] = (char)((int)'a' + GetSocketIndex(socket));
        m_connectedPlugVar.Value = new string(chars);
    }

    /// <summary>
    /// A light is on exactly when every plug in its list sits in one of its own target sockets; the
    /// light-on sound plays once per call if any light went from off to on.
    /// </summary>
    protected void CheckLights()
    {
        bool lightTurnedOn = false;

        // Update lights
        for (int i = 0; i < m_lights.Length; i++)
        {
            int numConnectedPlugs = 0;
            for (int j = 0; j < m_lights[i].plugs.Length; j++)
            {
                for (int k = 0; k < m_lights[i].plugs[j].m_targetSockets.Length; k++)
                    if (m_lights[i].plugs[j].m_targetSockets[k] == m_lights[i].plugs[j].m_currentSocket)
                        numConnectedPlugs++;
            }

            if (!m_lights[i].renderer.enabled && (numConnectedPlugs == m_lights[i].plugs.Length))
                lightTurnedOn = true;

            m_lights[i].renderer.enabled = (numConnectedPlugs == m_lights[i].plugs.Length);
        }

        if (lightTurnedOn)
        {
            AudioManager.PlaySFX(m_lightOnSounds);
        }
    }

    /// <summary>
    /// Does nothing for a plug that is not in a socket, so Skip can call it on every plug.
    /// </summary>
    protected void _TryDisconnect(WireConnectPlug plug)
    {
        // Disconnect the plug from its socket, leaving the socket empty
        if (plug.m_currentSocket)
        {
            plug.m_currentSocket.m_currentPlug = null;
            plug.m_currentSocket = null;
            plug.ShowJack();

            char[] chars = m_connectedPlugVar.Value.ToCharArray();
            chars[GetPlugIndex(plug)] = ' ';
            m_connectedPlugVar.Value = new string(chars);

            AudioManager.PlaySFX(m_disconnectSounds);
            CheckLights();
            TryComplete();
        }
    }

    /// <summary>
    /// Position of the plug in m_plugs, used as its character slot in the state string.
    /// </summary>
    protected int GetPlugIndex(WireConnectPlug plug)
    {
        return System.Array.LastIndexOf(m_plugs, plug);
    }

    protected int GetSocketIndex(WireConnectSocket socket)
    {
        return System.Array.LastIndexOf(m_sockets, socket);
    }

    protected void TryComplete()
    {
        // No completion while inactive, which also keeps Start's restore and drops made before
        // activation from finishing the puzzle.
        if (!Active)
            return;

        // Check for all target socket connections
        for (int i = 0; i < m_plugs.Length; i++)
        {
            // A plug with an empty target list passes wherever it is; any plug outside its targets
            // ends the check without completion.
            bool plugPassed = m_plugs[i].m_targetSockets.Length == 0;
            for (int j = 0; j < m_plugs[i].m_targetSockets.Length; j++)
            {
                if (m_plugs[i].m_currentSocket == m_plugs[i].m_targetSockets[j])
                {
                    plugPassed = true;
                }
            }

            if (!plugPassed)
            {
                return;
            }
        }

        // Target achieved...
        StartCoroutine(OnCompleted());
    }

    /// <summary>
    /// Disconnects everything first, playing disconnect sounds for connected plugs, then gives each
    /// plug its first free non-null target in array order; completion comes from
    /// ConnectPlugToSocket's TryComplete, so only while Active.
    /// </summary>
    public override void Skip()
    {
        // Uncouple all current connections
        for (int i = 0; i < m_plugs.Length; i++)
            _TryDisconnect(m_plugs[i]);

        // Assign plugs to their target sockets
        for (int i = 0; i < m_plugs.Length; i++)
        {
            for (int j = 0; j < m_plugs[i].m_targetSockets.Length; j++)
            {
                if (m_plugs[i].m_targetSockets[j] != null && m_plugs[i].m_targetSockets[j].m_currentPlug == null)
                {
                    ConnectPlugToSocket(m_plugs[i], m_plugs[i].m_targetSockets[j]);
                    break;
                }
            }
        }
    }

    public override bool CanBeActive
    {
        get
        {
            // An empty requirement list counts as met, since TrueForAll is true for no elements.
            return base.CanBeActive && System.Array.TrueForAll(m_requirementsVars, x => x.Value);
        }
    }

    /// <summary>
    /// Only ever turns the puzzle on; nothing here turns it off again.
    /// </summary>
    protected override void Update()
    {
        // This puzzle only becomes active once all its requirements are met
        if (!Active && CanBeActive)
        {
            Active = true;
        }

        base.Update();
    }
}

[System.Serializable]
public class WireConnectLight
{
    public WireConnectPlug[] plugs;
    public MeshRenderer renderer;
}
