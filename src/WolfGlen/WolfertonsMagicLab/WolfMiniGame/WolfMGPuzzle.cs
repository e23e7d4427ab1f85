using UnityEngine;

[AddComponentMenu("Activity/Meddle/Puzzle")]
public class WolfMGPuzzle : Puzzle
{
    /*
     * Pieces of the puzzle
    */
    public WolfMGPart[] m_meddles;

    /*
     * Used to deactivate the puzzle when its controlling metastate is not in the default state
    */
    protected MetaState m_metaState;

    /*
     * Can activate the puzzle if all pieces are active
    */
    public override bool CanBeActive
    {
        get
        {
            // Any inactive part blocks activation; an empty part list does not.
            foreach (WolfMGPart part in m_meddles)
            {
                if (!part.Active)
                    return false;
            }
            // With no controlling MetaState, activation is allowed anywhere; otherwise only while
            // ZoomedIn.
            return base.CanBeActive && (m_metaState == null || m_metaState.State == Level.States.ZoomedIn);
        }
    }

    /*
     * Checks to see if the puzzle pieces are in the solved state!
    */
    public void CheckCompleted()
    {
        if (!CanBeActive)
            return;

        for (int i = 0; i < m_meddles.Length; i++)
        {
            // Solved only when every part's GoalOffset is zero.
            if (m_meddles[i].GoalOffset != 0)
                return;
        }
        StartCoroutine(OnCompleted());
    }

    public override void Skip()
    {
        foreach (WolfMGPart part in m_meddles)
            part.State = part.GoalState;
        // Completes without checking CanBeActive.
        StartCoroutine(OnCompleted());
    }

    protected void Awake()
    {
        foreach (WolfMGPart part in m_meddles)
            part.Owner = this;
        // Found once here, so later reparenting isn't picked up.
        m_metaState = MetaState.FindController(transform);
    }

    protected override void Update()
    {
        // Recomputed every frame, so the puzzle drops out when zoomed out or when a part goes
        // inactive.
        Active = CanBeActive;
        base.Update();
    }
}
