/*
 * Runs the steam pipe activity as a series of levels, only one of which is active at a time,
 * chosen by the stored current-level value. The puzzle becomes active once steam is on, all three
 * fixed flags are set and it is not yet completed. When a level reports completion, the matching
 * light plays and the level index advances. The next level is then swapped in partway through a
 * transition animation, or the whole puzzle completes after the last level.
 */
using System.Collections;
using UnityEngine;

[AddComponentMenu("Activity/Steam Pipes/Puzzle")]
public class SteampipePuzzle : Puzzle
{
    [SerializeField]
    protected SteampipeGauge m_inGauge;
    [SerializeField]
    protected SteampipeGauge m_outGauge;
    [SerializeField]
    protected SteampipeLevel[] m_levels;

    [SerializeField]
    protected StateInt m_currentLevelVar;
    [SerializeField]
    protected StateBool m_steamOn;
    [SerializeField]
    protected StateBool m_fixed1;
    [SerializeField]
    protected StateBool m_fixed2;
    [SerializeField]
    protected StateBool m_fixed3;
    [SerializeField]
    protected StateBool m_completedVar;

    [SerializeField]
    protected Animation m_transitionAnimation;
    [SerializeField]
    protected float m_transitionPoint;
    [SerializeField]
    protected FlickeringLight[] m_lights;

    [SerializeField]
    protected ActionQueue m_noSteamActionQueue;

    [SerializeField]
    protected StateString m_levelStateVar;

    public override bool CanBeActive
    {
        get
        {
            return base.CanBeActive && m_steamOn.Value && m_fixed1.Value && m_fixed2.Value && m_fixed3.Value && !m_completedVar.Value;
        }
    }

    public bool SteamOn
    {
        get
        {
            return m_steamOn.Value;
        }
    }

    public SteampipeGauge OutGauge
    {
        get
        {
            return m_outGauge;
        }
    }

    public StateString LevelState
    {
        get
        {
            return m_levelStateVar;
        }
    }

    public void LevelComplete()
    {
        StartCoroutine(LevelTransitionCoroutine());
    }

    public void SayNoSteam()
    {
        m_noSteamActionQueue.StartActionQueue();
    }

    protected void Awake()
    {
        foreach (SteampipeLevel level in m_levels)
        {
            // Levels read Owner in Activate and CheckPipes, so it is assigned in Awake, before
            // Start activates any level.
            level.Owner = this;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_outGauge.JumpTo(0f);
        if (m_steamOn.Value)
        {
            m_inGauge.JumpTo(1f);
            m_inGauge.Waver = true;
        }
        // If the stored index is past the last level, every level is deactivated.
        int currentLevel = m_currentLevelVar.Value;
        for (int i = 0; i < m_levels.Length; i++)
        {
            if (i == currentLevel)
            {
                m_levels[i].Activate(true);
            }
            else
            {
                m_levels[i].Deactivate();
            }
        }
    }

    protected IEnumerator LevelTransitionCoroutine()
    {
        // The light is chosen by the finished level's index, before the increment, so m_lights
        // needs one entry per level.
        m_lights[m_currentLevelVar.Value].animation.Play();

        m_currentLevelVar.Value++;

        if (m_currentLevelVar.Value >= m_levels.Length)
        {
            StartCoroutine(OnCompleted());
        }
        else
        {
            SkippableLockout.Add();
            yield return new WaitForSeconds(0.2f);
            m_transitionAnimation.Play();
            yield return new WaitForSeconds(m_transitionPoint);
            // The swap happens m_transitionPoint seconds into the animation, and the new level
            // keeps its scene rotations rather than loading the saved string.
            m_levels[m_currentLevelVar.Value - 1].Deactivate();
            m_levels[m_currentLevelVar.Value].Activate(false);
            yield return new WaitForSeconds(m_transitionAnimation.clip.length - m_transitionPoint);
            ProfileManager.CurrentProfile.Save();
            SkippableLockout.Subtract();
        }
    }

    protected override void Update()
    {
        base.Update();
        // Activation waits for any lockout to clear, so rotations and transitions finish before
        // Active is set.
        if (!Active && !SkippableLockout.Active && CanBeActive)
        {
            Active = true;
        }
    }
}
