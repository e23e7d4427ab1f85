/*
 * Runs a bell-ordering puzzle in which each ring reported through the static RingBell is compared
 * with the next GoalSequence entry. A match advances the progress; a miss resets it and switches
 * off the particles of the bells already rung. The shared Enabled flag blocks further rings until
 * DelayEnable has waited RingDelay, and only then is a finished sequence completed. Update
 * re-derives Active every frame, and only the first instance to Awake registers as s_CInstance.
 */
using System.Collections;

using UnityEngine;

public class BellSequencePuzzle : Puzzle
{
    /// <summary>
    /// Shared gate for every bell: it is cleared while a ring is handled or a skip plays, and
    /// DelayEnable sets it again.
    /// </summary>
    public static bool Enabled { get; private set; }

    public BellSequenceBell[] GoalSequence;
    public float RingDelay;

    public StateBool[] RequiredVars;
    public StateBool CompleteVar;

    /// <summary>
    /// Index into GoalSequence of the next expected bell; it reaches GoalSequence.Length once the
    /// sequence is solved.
    /// </summary>
    private int m_nProgress;

    protected static BellSequencePuzzle s_CInstance;

    private void Awake()
    {
        // A second instance only logs, so it never sets Enabled or receives rings.
        if (s_CInstance != null)
        {
            Debug.LogWarning("An instance of BellSequencePuzzle already exists");
        }
        else
        {
            s_CInstance = this;

            Enabled = true;
            m_nProgress = 0;
        }
    }

    public override bool CanBeActive
    {
        // This object is only allowed to become active when all required variables are set
        get
        {
            foreach (StateBool requiredVar in RequiredVars)
            {
                if (requiredVar != null && !requiredVar.Value)
                {
                    return false;
                }
            }

            // If the completed variable is true already then don't try to activate (this should never happen)
            return CompleteVar == null || !CompleteVar.Value;
        }
    }

    public static void RingBell(BellSequenceBell a_CBell)
    {
        if (Enabled && s_CInstance.Active)
        {
            Enabled = false;
            // Example: with goal A,B,C and progress 1, ringing B gives progress 2, while ringing C
            // stops the particles of C and A and resets progress to 0.
            if (a_CBell == s_CInstance.GoalSequence[s_CInstance.m_nProgress])
            {
                s_CInstance.m_nProgress++;
            }
            else
            {
                a_CBell.Particles.emit = false;
                for (int i = 0; i < s_CInstance.m_nProgress; i++)
                {
                    s_CInstance.GoalSequence[i].Particles.emit = false;
                }
                s_CInstance.m_nProgress = 0;
            }
            s_CInstance.StartCoroutine(s_CInstance.DelayEnable());
        }
        else if (Enabled)
        {
            a_CBell.Particles.emit = false;
        }
    }

    private IEnumerator DelayEnable()
    {
        yield return new WaitForSeconds(RingDelay);

        // Completion is checked after the delay, so the last bell's effect plays out first.
        if (m_nProgress >= GoalSequence.Length)
        {
            StartCoroutine( OnCompleted() );
        }

        Enabled = true;
    }

    protected override void Update()
    {
        Active = CanBeActive;
        base.Update();
    }

    public override void Skip()
    {    
        if( Enabled )
        {
            StartCoroutine( PlaySkip() );
        }
    }
    private IEnumerator PlaySkip()
    {
        Enabled = false;
        SkippableLockout.Add();
        // Rings only the bells not yet reached, starting from the current progress, each RingDelay
        // apart.
        while( m_nProgress < GoalSequence.Length )
        {
            GoalSequence[m_nProgress].RingBell();
            yield return new WaitForSeconds(RingDelay);
            m_nProgress++;
        }

        SkippableLockout.Subtract();
        StartCoroutine( OnCompleted() );
    }
}
