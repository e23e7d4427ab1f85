/*
 * Tracks a 2D coordinate that wraps within m_maxCoord, maps it linearly between two marker
 * transforms, and eases the field transform toward that spot each frame while the puzzle is
 * active. Move shifts the coordinate and PressGoButton compares it with m_targetCoord. A match
 * starts completion once; a miss plays the error sequence and resets to the origin. Start gives
 * child TelescopeButton components this puzzle as Owner, and Update derives Active from
 * CanBeActive.
 */
using UnityEngine;

public class TelescopePuzzle : Puzzle
{
    [SerializeField]
    protected Transform m_field;

    [SerializeField]
    protected Vector2 m_maxCoord;
    [SerializeField]
    protected Transform m_minRange;
    [SerializeField]
    protected Transform m_maxRange;

    [SerializeField]
    protected Vector2 m_targetCoord;

    [SerializeField]
    protected TextMesh m_xCoordText;
    [SerializeField]
    protected TextMesh m_yCoordText;

    [SerializeField]
    protected ActionQueue m_errorAQ;

    protected Vector2 m_currentCoord;

    protected TelescopeButton[] m_buttons;

    protected Vector3 m_target;

    /// <summary>
    /// Set on the first match so repeated Go presses cannot start OnCompleted more than once.
    /// </summary>
    protected bool m_completing;

    public override bool CanBeActive
    {
        get
        {
            return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }

    public void Move(Vector2 v)
    {
        m_currentCoord += v;
        // Mathf.Repeat wraps each axis into [0, max). With m_maxCoord.x of 10, moving from 9 by 2
        // gives 1, and moving from 0 by -1 gives 9.
        m_currentCoord.x = Mathf.Repeat(m_currentCoord.x, m_maxCoord.x);
        m_currentCoord.y = Mathf.Repeat(m_currentCoord.y, m_maxCoord.y);
        UpdatePosition();
    }

    public void PressGoButton()
    {
        if (Active)
        {
            CheckComplete();
        }
    }

    public void CheckComplete()
    {
        if (m_currentCoord == m_targetCoord)
        {
            if (!m_completing)
            {
                m_completing = true;
                StartCoroutine(OnCompleted());
            }
        }
        else
        {
            // A wrong answer plays the error sequence and sends the view back to coordinate (0,
            // 0).
            m_errorAQ.StartActionQueue();
            m_currentCoord = Vector2.zero;
            UpdatePosition();
        }
    }

    public void UpdatePosition()
    {
        // InverseLerp turns each axis into a 0..1 fraction and Lerp places it between the range
        // markers, so coordinate 5 of a maximum of 10 lands halfway. Only m_target is set here;
        // Update moves the field toward it.
        m_target = new Vector3(Mathf.Lerp(m_minRange.position.x, m_maxRange.position.x, Mathf.InverseLerp(0f, m_maxCoord.x, m_currentCoord.x)),
                              Mathf.Lerp(m_minRange.position.y, m_maxRange.position.y, Mathf.InverseLerp(0f, m_maxCoord.y, m_currentCoord.y)),
                              m_field.position.z);
        m_xCoordText.text = string.Empty + m_currentCoord.x;
        m_yCoordText.text = string.Empty + m_currentCoord.y;
    }

    protected override void Start()
    {
        base.Start();
        m_buttons = GetComponentsInChildren<TelescopeButton>();
        for (int i = 0; i < m_buttons.Length; i++)
        {
            m_buttons[i].Owner = this;
        }
        UpdatePosition();
    }

    protected override void Update()
    {
        if (CanBeActive)
        {
            if (!Active)
            {
                Active = true;
            }
        }
        else
        {
            Active = false;
        }

        if (Active)
        {
            // Each active frame closes a tenth of the remaining gap, so the field eases in and
            // slows as it nears the target.
            m_field.position += (m_target - m_field.position) * 0.1f;
        }
    }
}
