using UnityEngine;
using System.Collections;

/// <summary>
/// This class handles randomly flashing the lightning screen in the forest
/// to make it appear thunderous.
/// </summary>
[AddComponentMenu("Effects/Lightning")]
public class Lightning : MonoBehaviour {
    public float m_minDelay = 2; // min delay between flashing
    public float m_maxDelay = 8; // max delay between flashing
    public float m_fadeTime = 0.5f; // time to fade out from flashing
    public bool m_autoFlash = true; // whether it automatically flashes
    public AudioClip[] m_thunderSFX;

    protected Sprite m_sprite;
    protected int m_currentID; // controls which enumerator can still run
    protected float m_lastFlashTime; // last time of flash
    
    /// <summary>
    /// Flashes once on command.
    /// </summary>
    public void Flash()
    {
        m_lastFlashTime = Time.time;
        
        AudioManager.PlaySFX(m_thunderSFX, true);
        
        // show opaque
        Color c = renderer.material.color;
        c.a = 0.5f;
        renderer.material.color = c;
        renderer.enabled = true; 
        
        StartCoroutine(FadeOut(GetNewCoroutineID()));
    }
    
    protected void Awake() 
    {
        m_sprite = GetComponent<Sprite>();
        
        // delay the flash a bit
        StartCoroutine(DelayedFlash(Random.Range(m_minDelay, m_maxDelay)));
        
        
        renderer.enabled = false;
    }
    
    /// <summary>
    /// Flashes after a number of seconds
    /// </summary>
    /// <param name="seconds">Seconds to wait before flash.</param>
    protected IEnumerator DelayedFlash(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (m_autoFlash && Time.time - m_lastFlashTime > m_minDelay) {
        	Flash();
        }
        yield return new WaitForSeconds(m_fadeTime);
        
        // have some random delay
        StartCoroutine(DelayedFlash(Random.Range(m_minDelay, m_maxDelay)));
    }  
    
    /// <summary>
    /// Fades out from flash.
    /// </summary>
    /// <param name="id">ID to withstand killing</param>
    protected IEnumerator FadeOut(int id)
    {
        for (float t = 0; t < m_fadeTime; t += Time.deltaTime) {
            
            // fade out
            Color c = renderer.material.color;
            c.a = 0.5f - t / m_fadeTime;
            renderer.material.color = c;
            
            yield return 1;
            if (m_currentID != id) {
                yield break;   
            }
        }
        
        renderer.enabled = false;   
    }
    
    /// <summary>
    /// Gets a new coroutine ID.
    /// </summary>
    /// <returns>The coroutine ID</returns>
    protected int GetNewCoroutineID()
    {
        return ++m_currentID;
    }
}
