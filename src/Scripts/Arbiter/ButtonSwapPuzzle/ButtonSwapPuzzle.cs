using UnityEngine;

/// <summary>
/// Driver for the button swap puzzle.
/// </summary>
public class ButtonSwapPuzzle : Puzzle
{

    /// <summary>
    /// Icons on the board.
    /// </summary>
    [SerializeField]
    public ButtonSwapIcon[] m_icons;

    /// <summary>
    /// Target final order of the icons on the board.
    /// </summary>
    [SerializeField]
    public ButtonSwapIcon[] m_targetOrder;

    /// <summary>
    /// Buttons that control Icon movement.
    /// </summary>
    [SerializeField]
    public ButtonSwapButton[] m_buttons;

    /// <summary>
    /// Popup that appears when the player hasn't yet unlocked help.
    /// </summary>
    [SerializeField]
    protected PopupMessage m_noCluePopup;

    /// <summary>
    /// State variable whether the player has unlocked help yet.
    /// </summary>
    [SerializeField]
    protected StateBool m_hasClueVar;

    /// <summary>
    /// Store completion here.
    /// </summary>
    [SerializeField]
    private StateBool m_setTrueOnCompleted;

    /// <summary>
    /// The icons on the board.  Mainly used by the buttons when
    /// swapping states.
    /// </summary>
    public ButtonSwapIcon[] Icons
    {
        get
        {
            return m_icons;
        }
    }

    /// <summary>
    /// Puzzle can be active only if we're in the correct maze state.
    /// </summary>
    public override bool CanBeActive
    {
        get
        {
            // Needs a MetaState on the same object.
            return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }

    /// <summary>
    /// Checks whether the puzzle has been completed.  If so, performs
    /// the appropriate steps to starting the puzzle completion.
    /// </summary>
    public void CheckCompleted()
    {
        // While inactive, the highlight emitters are left as they are and completion is not
        // checked.
        if (!CanBeActive)
        {
            return;
        }
        bool completed = true;
        // Compares icon references position by position, so m_targetOrder must have at least as
        // many entries as m_icons.
        for (int index = 0; index < m_icons.Length; index++)
        {
            bool onTarget = (m_icons[index] == m_targetOrder[index]);
            if (m_icons[index].m_emitter != null)
            {
                // The emitter highlights each icon that is already in its target slot.
                m_icons[index].m_emitter.emit = onTarget;
            }
            completed &= onTarget;
        }
        if (completed)
        {
            m_setTrueOnCompleted.Value = true;
            StartCoroutine(OnCompleted());
        }

    }

    /// <summary>
    /// Called when the player requests help.  If they haven't unlocked, a
    /// vague message appears.
    /// </summary>
    public override void OnHelpRequest()
    {
        // A missing clue variable is treated as help already unlocked.
        if (m_hasClueVar == null || m_hasClueVar.Value)
        {
            PopupMessageDisplay.ShowMessage(m_helpPopup, null);
        }
        else
        {
            PopupMessageDisplay.ShowMessage(m_noCluePopup, null);
        }
    }

    /// <summary>
    /// Gives each button a reference to this puzzle.
    /// </summary>
    protected void Awake()
    {
        // Owner is assigned in Awake so every button has it before any press can start a swap.
        for (int index = 0; index < m_buttons.Length; index++)
        {
            m_buttons[index].Owner = this;
        }
    }

    /// <summary>
    /// Poll my state to see when I'm active.  When I become active for
    /// the first time, check for completion.
    /// </summary>
    protected override void Update()
    {
        if (CanBeActive)
        {
            // The check runs only on the change from inactive to active, so the highlights match
            // the board as soon as it is shown.
            if (!Active)
            {
                Active = true;
                CheckCompleted();
            }
        }
        else
        {
            Active = false;
        }
        base.Update();
    }

}
