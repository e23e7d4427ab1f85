using UnityEngine;

[AddComponentMenu("Activity/Meddle/Puzzle Piece")]
public class WolfMGPart : MonoBehaviour
{
    private int m_state = 0;

    /*
     * Initial state of this puzzle-piece
    */
    [SerializeField]
    protected int m_startState;

    /*
     * The state of the solved puzzle piece
    */
    [SerializeField]
    protected int m_goalState;

    /*
     * Sprites for the puzzle image
    */
    [SerializeField]
    protected SpriteUV[] m_sprites;

    /*
     * Other states to rotate when this one interacts
    */
    [SerializeField]
    protected WolfMGPart[] m_meddlesWith;

    /*
     * Sound played when a puzzle piece is rotated
    */
    [SerializeField]
    protected AudioClip m_sfx;

    /*
     * Metastate that controls the active ability of this puzzle piece
    */
    protected MetaState m_metaState;

    /*
     * Playable state
    */
    public int State
    {
        get
        {
            return m_state;
        }
        set
        {
            if (value != m_state)
            {
                m_state = value;
                GetComponent<Sprite>().SetSpriteUV(m_sprites[State]);
            }
        }
    }

    /*
     * Puzzle this is apart of
    */
    public WolfMGPuzzle Owner { get; set; }

    /*
     * State of the solved piece
    */
    public int GoalState
    {
        get
        {
            return m_goalState;
        }
    }

    /*
     * Offset from the result
    */
    public int GoalOffset
    {
        get
        {
            return State - GoalState;
        }
    }

    /*
     * Is this piece active?
    */
    public bool Active
    {
        get
        {
            return m_metaState == null || m_metaState.State == 1;
        }
    }

    protected virtual void Start()
    {
        m_metaState = GetComponent<MetaState>();

        if (Active)
        {
            GetComponent<Sprite>().SetSpriteUV(m_sprites[m_startState]);
            m_state = m_startState;
        }
        else
        {
            GetComponent<Sprite>().SetSpriteUV(null);
        }
    }

    protected virtual void Update()
    {
        if (m_metaState && m_metaState.State != 1)
        {
            Layer.SetLayerRecursive(gameObject, Layer.GetIgnore(gameObject));
        }
        else
        {
            Layer.SetLayerRecursive(gameObject, Layer.GetDefault(gameObject));
        }
    }

    /*
     * Called when the user clicks this puzzle piece
    */
    protected void OnInputDown()
    {
        if (!Owner.Active)
            return;

        // Pressed directly
        State = Mathfx.Repeat(State + 1, m_sprites.Length);
        if (m_sfx != null)
        {
            AudioManager.PlaySFX(m_sfx);
        }
        for (int i = 0; i < m_meddlesWith.Length; i++)
        {
            // Rotate others
            m_meddlesWith[i].Meddle();
        }
        Owner.CheckCompleted();
    }

    /*
     * Called when another puzzle piece is clicked
    */
    protected void Meddle()
    {
        State = Mathfx.Repeat(State + 1, m_sprites.Length);
    }
}
