/*
 * Fades the bars' material colour between black and mid-grey as the game GUI is hidden or shown.
 */
using UnityEngine;

[AddComponentMenu("")]
public class LetterboxingBars : GameGUIItem
{
  public float m_fadeTime = 0.35f;
  
  protected float m_fade = 1f;
  
  protected override void Update()
  {
    if( GameGUIManager.Visible && m_fade < 1f )
    {
      // m_fade moves by frame time over m_fadeTime, so a full fade takes m_fadeTime seconds. At
      // m_fade 1 the colour is 0.5 grey, and alpha stays 1.
      m_fade = Mathf.Min( 1f, m_fade + Time.deltaTime / m_fadeTime );
      renderer.material.color = new Color( m_fade * 0.5f, m_fade * 0.5f, m_fade * 0.5f, 1f );
    }
    else if( !GameGUIManager.Visible && m_fade > 0f )
    {
      m_fade = Mathf.Max( 0f, m_fade - Time.deltaTime / m_fadeTime );
      renderer.material.color = new Color( m_fade * 0.5f, m_fade * 0.5f, m_fade * 0.5f, 1f );
    }
  }
}
