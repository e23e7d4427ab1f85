/*
 * Shows a memento screen with a collected counter. Before the base opening, each Memento sets its
 * starting frame, and the count of already-played ones fills the old numerator, with the count
 * plus one kept hidden in the new numerator. After opening, each memento that was obtained but not
 * yet played animates, with sound and the increment animation. The screen then holds a
 * SkippableLockout for m_lockoutTime, or zero seconds if none played.
 */
using System.Collections;
using UnityEngine;

public class MementoScreen : MenuElement
{
  [SerializeField]
  protected Memento[] m_mementos;
  
  [SerializeField]
  protected TextMesh m_newNumerator;
  
  [SerializeField]
  protected TextMesh m_oldNumerator;
  
  [SerializeField]
  protected TextMesh m_denominator;
  
  [SerializeField]
  protected Animation m_numeratorIncrementAnimation;
  
  [SerializeField]
  protected float m_lockoutTime;
  
  [SerializeField]
  public AudioClip m_circleSFX;
  
  /// <summary>
  /// True only while the lockout wait runs, so OnDisable releases the count at most once.
  /// </summary>
  protected bool m_lockedOut;
  
  protected override IEnumerator PlayOpen()
  {
    int numberOfMementosCollected = 0;
    
    foreach(Memento m in m_mementos)
    {
      if(m.PreOpening())
      {
        ++numberOfMementosCollected;
      }
    }
    
    m_denominator.text = "" + m_mementos.Length;
    m_oldNumerator.text = "" + numberOfMementosCollected;
    m_newNumerator.text = "" + (numberOfMementosCollected + 1);
    
    m_oldNumerator.renderer.enabled = true;
    m_newNumerator.renderer.enabled = false;
    
    yield return StartCoroutine( base.PlayOpen() );
    
    float lockoutTime = 0f;
    
    foreach(Memento m in m_mementos)
    {
      if(m.PostOpening())
      {
        lockoutTime = m_lockoutTime;
        AudioManager.PlaySFX(m_circleSFX);
        m_numeratorIncrementAnimation.Play();
      }
    }
    
    SkippableLockout.Add();
    m_lockedOut = true;
    yield return new WaitForSeconds( lockoutTime );
    m_lockedOut = false;
    SkippableLockout.Subtract();
  }
  
  // Closing the screen stops the wait above, so let go of its lockout here
  protected void OnDisable()
  {
    if(m_lockedOut)
    {
      m_lockedOut = false;
      SkippableLockout.Subtract();
    }
  }
}
