/*
 * Once at Start, fills the sibling OnGUIText with the localized text for m_textKey, makes it
 * visible and attaches it to the book's transform.
 */
using UnityEngine;

[AddComponentMenu("")]
public class JournalText : MonoBehaviour 
{
  public string			m_textKey;
  protected 				OnGUIText					m_textDisplay;
  
  
  protected void Start() 
  {
    m_textDisplay = GetComponent<OnGUIText>();
    m_textDisplay.Text = LocalText.Get( Stringx.InterpretEscapeStrings( m_textKey ) );
    m_textDisplay.Visible = true;
    m_textDisplay.m_UITransform = Book.InstanceTransform;
  }
}
