/*
 * A draggable plug that sways sideways around its placed position while it is neither held nor in
 * a socket. Pressing it asks WireConnectPuzzle to disconnect it, and ending a drag asks the puzzle
 * to connect it. The jack sprite's renderer is shown or hidden on request.
 */
using UnityEngine;

[AddComponentMenu("Activity/Wire Connect/Plug")]
[RequireComponent(typeof(Draggable))]
public class WireConnectPlug : MonoBehaviour
{
    public WireConnectSocket[] m_targetSockets;

    [System.NonSerialized]
    public WireConnectSocket m_currentSocket;

    public Sprite m_jack;
    public float m_swingAmplitude = 30.0f;
    public float m_swingFrequency = 0.5f;
    
    protected Draggable m_draggable;
    protected Vector3 m_idlePosition;

    protected void Awake()
    {
        m_idlePosition = transform.localPosition;
        m_draggable = GetComponent<Draggable>();
    }

    protected void Update()
    {
        if (!m_currentSocket && !m_draggable.Dragging)
        {
            // Each frame the plug moves halfway to the swing point. Sin takes radians, so a
            // frequency of 0.5 gives one full swing about every 12.6 s.
            transform.localPosition = Vector3.Lerp(
                transform.localPosition,
                m_idlePosition + (Vector3.right * m_swingAmplitude * Mathf.Sin(Time.time * m_swingFrequency)),
                0.5f);
        }
    }

    public void OnInputDown()
    {
        // Pick up this plug
        WireConnectPuzzle.TryDisconnect(this);
    }

    public void OnDragEnded()
    {
        // Release this plug, attempt to put down in a socket.
        WireConnectPuzzle.TryConnect(this);
    }

    public void ShowJack()
    {
        m_jack.renderer.enabled = true;
    }

    public void HideJack()
    {
        m_jack.renderer.enabled = false;
    }
}
