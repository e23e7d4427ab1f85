/*
 * Acts as a journal page-turn button. Awake caches the sprite's starting UV, and Active fades
 * between that UV and none. Input adds PageAdjust to Journal.CurrentPage and redraws. The Active
 * getter only reports whether a Sprite was found, not whether the button is visible.
 */
using UnityEngine;

[RequireComponent( typeof(Sprite))]
public class JournalPageControl : MonoBehaviour
{
    public int           PageAdjust;
    public float         FadeTime;
    public AudioClip     Sound;
    
    Sprite  m_CSprite;
    SpriteUV   m_CUV;
    
    //  monobehaviour callbacks -------------------------------------------------------------------
    void Awake()
    {
        m_CSprite               = GetComponent<Sprite>();
        m_CUV                   = m_CSprite.m_spriteUV;
    }

    public bool  Active
    {
        get
        {
            return  (m_CSprite != null);
        }
        set
        {
            m_CSprite.FadeToSpriteUV( value ? m_CUV : null, FadeTime );
        }
    }

    public void  OnInputDown()
    {
        if ( Active )
        {
            if ( Sound != null )
            {
                AudioManager.PlaySFX( Sound );
            }
            // The CurrentPage setter rounds odd results down, so an adjust of 1 from page 2 gives
            // 3, which rounds back to 2.
            Journal.CurrentPage += PageAdjust;

            Journal.Update();        
        }
    }
}
