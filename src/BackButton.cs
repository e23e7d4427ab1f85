/*
 * A back button for the GUI that passes input presses to the current node's back hotspot. It fades
 * its own renderer, and an optional label, toward their starting colors while back is available
 * and toward clear otherwise. BackAvailable is checked again on every input event and every frame.
 */
using UnityEngine;

[AddComponentMenu("GUI/Back Button")]
public class BackButton : GameGUIItem
{
    public Renderer m_label;
    [SerializeField]
    protected float m_fadeTime = 0.35f;

    [SerializeField]
    protected HoverGlow m_hoverGlow;

    protected float m_fadeParam = 1f;
    protected Color m_startColor;
    protected Color m_labelStartColor;

    /// <summary>
    /// True only when the current node has a back hotspot, that hotspot is not on the
    /// ignore-raycast layer, and MenuElementManager.IsElementOpen(null) returns false.
    /// </summary>
    protected bool BackAvailable 
    {
        get { return Node.CurrentNode.BackHotspot != null && Node.CurrentNode.BackHotspot.gameObject.layer != Layer.IgnoreRaycast && !MenuElementManager.IsElementOpen(null); }
    }

    void OnInputUp()
    {
        if (BackAvailable)
        {
            // Passes on the last input position; DontRequireReceiver means a hotspot without a
            // handler raises no error.
            Node.CurrentNode.BackHotspot.SendMessage("OnInputUp", HybridInput.LastInputPosition, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    void OnInputDown()
    {
        if (BackAvailable)
        {
            Node.CurrentNode.BackHotspot.SendMessage("OnInputDown", HybridInput.LastInputPosition, SendMessageOptions.DontRequireReceiver);
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Captured once, before Update starts rewriting material colors every frame; these colors
        // are the fully faded-in target.
        m_startColor = renderer.material.color;
        if (m_label)
        {
            m_labelStartColor = m_label.material.color;
        }
    }

    protected override void Update()
    {
        if (GameGUIManager.Visible && BackAvailable)
        {
            // The param moves by deltaTime / m_fadeTime and is clamped to 0..1, so with the
            // default 0.35 a full fade takes 0.35 seconds.
            m_fadeParam = Mathf.Min(1f, m_fadeParam + Time.deltaTime / m_fadeTime);            
        }
        else
        {
            m_fadeParam = Mathf.Max(0f, m_fadeParam - Time.deltaTime / m_fadeTime);
        }
        // The raycast layer follows GameGUIManager.Interactive, independent of the fade.
        gameObject.layer = GameGUIManager.Interactive ? Layer.Default : Layer.IgnoreRaycast;

        renderer.material.color = Color.Lerp(Color.clear, m_startColor, m_fadeParam); 
        if (m_label)
        {
            m_label.material.color = Color.Lerp(Color.clear, m_labelStartColor, m_fadeParam);
        }
        if (m_hoverGlow)
        {
            m_hoverGlow.CanGlow = BackAvailable;
        }
    }
}
