/*
 * Fades a GUI item's renderer between clear and its starting color as GameGUIManager.Visible
 * changes, over m_fadeTime seconds. Each frame it also syncs an OnGUIText label and the raycast
 * layer with the manager.
 */
using UnityEngine;

[AddComponentMenu("GUI/Fading GUI Item")]
public class FadingGUIItem : GameGUIItem
{    
    [SerializeField]
    protected float m_fadeTime = 0.35f;

    /// <summary>
    /// Starts at 0, so the item fades in from clear.
    /// </summary>
    protected float m_fadeParam;

    protected Color m_startColor;
    
    protected virtual void Start()
    {
        m_startColor = renderer.material.color;
    }
    
    protected override void Update()
    {
        if (GameGUIManager.Visible)
        {
            m_fadeParam = Mathf.Min(1f, m_fadeParam + Time.deltaTime / m_fadeTime);            
        }
        else
        {
            m_fadeParam = Mathf.Max(0f, m_fadeParam - Time.deltaTime / m_fadeTime);
        }
        
        if (renderer)
            renderer.material.color = Color.Lerp(Color.clear, m_startColor, m_fadeParam); 

        OnGUIText label = GetComponent<OnGUIText>();
        if (label)
        {
            // The label is hidden while the fullscreen fader is visible, independent of the fade.
            label.Visible = GameGUIManager.Visible && !FullscreenFader.Visible;            
        }
        gameObject.layer = GameGUIManager.Interactive ? Layer.Default : Layer.IgnoreRaycast;
    }
}
