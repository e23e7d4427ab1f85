/*
 * Menu button driven by hover and press state. Hovering runs the glow clip forward, and a press
 * while the glow clip is current switches to the press clip and calls OnPressed. Releasing rewinds
 * the press clip until it returns to the glow clip. m_time is the playhead into the current clip
 * and is sampled by hand each frame.
 */
using UnityEngine;

public class AnimatedStandaloneMenuButton : MonoBehaviour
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

    protected virtual void OnPressed()
    {
        SystemGUI.StartInGameMenu();
    }

    protected virtual void OnInputDown()
    {
        m_beingPressed = true;
    }

    protected virtual void OnInputUp()
    {
        m_beingPressed = false;
    }

    /// <summary>
    /// Starts true so no lift sound plays before the first press.
    /// </summary>
    protected bool m_playedLiftSFX = true;

    protected virtual void Update()
    {
        if(HybridInput.LastHovered == gameObject)
        {
            if(m_beingPressed)
            {
                if(animation.clip == m_glowAnimation)
                {
                    // OnPressed fires here only when a press is seen while the glow clip is
                    // current, so holding down on the press clip does not repeat it.
                    OnPressed();
                    if(m_pressSFX != null)
                    {
                        AudioManager.PlaySFX(m_pressSFX);
                    }
                    m_playedLiftSFX = false;
                    animation.clip = m_pressAnimation;
                    m_time = 0;
                }
                else
                {
                    m_time += Time.deltaTime;
                }
            }
            else
            {
                if(animation.clip == m_glowAnimation)
                {
                    if (m_time <= 0 && m_hoverSFX)
                    {
                        AudioManager.PlaySFX(m_hoverSFX);
                    }
                    m_time += Time.deltaTime;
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

                    m_time -= Time.deltaTime;
                    if(m_time <= 0)
                    {
                        animation.clip = m_glowAnimation;
                    }
                }
            }
        }
        else
        {
            m_beingPressed = false;
            m_time -= Time.deltaTime;
        }

        if(animation.clip != null)
        {
            // Clamping keeps the playhead inside the clip: with a 0.5 s clip, two seconds of hover
            // leave m_time at 0.5. Play, setting the time, Sample and Stop then pose that one
            // frame without letting the clip run on.
            m_time = Mathf.Clamp(m_time, 0, animation.clip.length);
            animation.Play();
            animation[animation.clip.name].time = m_time;
            animation.Sample();
            animation.Stop();
        }
    }

}
