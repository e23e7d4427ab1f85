/*
 * Base for animated GUI buttons. Hover, press and release drive a hand-scrubbed playhead through
 * the glow and press clips and play the hover, press and lift sounds, while subclasses supply the
 * action in OnPressed. Setting SuppressHoverEffects makes every button act as unhovered and stops
 * input-down from running the action.
 */
using UnityEngine;

public abstract class AnimatedButton : GameGUIItem
{
    [SerializeField]
    protected AnimationClip m_glowAnimation;

    [SerializeField]
    protected AnimationClip m_pressAnimation;

    [SerializeField]
    protected AudioClip m_pressSFX;

    [SerializeField]
    protected AudioClip m_liftSFX;
    
    [SerializeField]
    protected AudioClip m_hoverSFX;

    protected float m_time = 0;
    protected bool m_beingPressed = false;
    /// <summary>
    /// Limits the hover sound to once per hover; it is cleared only when the pointer leaves or
    /// effects are suppressed.
    /// </summary>
    protected bool m_playedHoverSFX = false;

    public static bool SuppressHoverEffects { get; set; }

    protected abstract void OnPressed();

    protected bool m_playedLiftSFX = true;

    protected virtual void OnInputDown()
    {
        m_beingPressed = true;
        if (!SuppressHoverEffects)
        {
            OnPressed();
        }
    }

    protected virtual void OnInputUp()
    {
        m_beingPressed = false;
    }

    protected override void Update()
    {
        bool forceSetClip = false;
        float newtime = m_time;

        if(HybridInput.LastHovered == gameObject && !SuppressHoverEffects)
        {
            if(m_beingPressed)
            {
                // A press switches to the press clip from whichever clip is current and restarts
                // it at 0. forceSetClip makes sure the new clip is posed even when the time value
                // is unchanged.
                if(animation.clip != m_pressAnimation)
                {
                    if(m_pressSFX != null)
                    {
                        AudioManager.PlaySFX(m_pressSFX);
                    }
                    m_playedLiftSFX = false;
                    animation.clip = m_pressAnimation;
                    newtime = 0;
                    forceSetClip = true;
                }
                else
                {
                    newtime += Time.deltaTime;
                }
            }
            else
            {
                if(animation.clip == m_glowAnimation)
                {
                    if (newtime <= 0 && m_hoverSFX && !m_playedHoverSFX)
                    {
                        AudioManager.PlaySFX(m_hoverSFX);
                        m_playedHoverSFX = true;
                    }

                    newtime += Time.deltaTime;
                }
                else
                {
                    if (!m_playedLiftSFX)
                    {
                        if (m_liftSFX != null)
                        {
                            AudioManager.PlaySFX(m_liftSFX);
                        }
                        m_playedLiftSFX = true;
                    }

                    newtime -= Time.deltaTime;
                    // Releasing rewinds the press clip, and once it reaches 0 the glow clip is
                    // restored and forced to be posed.
                    if(newtime <= 0)
                    {
                        animation.clip = m_glowAnimation;
                        forceSetClip = true;
                    }
                }
            }
        }
        else
        {
            m_playedHoverSFX = false;
            m_beingPressed = false;
            newtime -= Time.deltaTime;
        }

        if(animation.clip != null)
        {
            newtime = Mathf.Clamp(newtime, 0, animation.clip.length);
            // The pose is resampled only when the clip changed or the clamped time moved, so an
            // idle button held at 0 does no animation work. Play, setting the time, Sample and
            // Stop pose one frame without letting the clip advance.
            if(forceSetClip || newtime != m_time)
            {
                m_time = newtime;
                animation.Play();
                animation[animation.clip.name].time = m_time;
                animation.Sample();
                animation.Stop();
            }
        }
        
        base.Update();
    }
}
