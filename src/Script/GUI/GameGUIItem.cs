using UnityEngine;

[AddComponentMenu("GUI/GUI Item")]
public class GameGUIItem : MonoBehaviour
{			
	private Renderer m_renderer;
	private OnGUIText m_onGUIText;
	
	
	protected virtual void Awake()
	{			
		m_renderer = renderer;
		m_onGUIText = GetComponent<OnGUIText>();
	}
    
    /// <summary>
    /// The renderer follows only GameGUIManager.Visible, while text is also hidden whenever the
    /// fullscreen fader is up.
    /// </summary>
    protected virtual void Update() //Controls the rendering of meshes...
	{      
		//Turning renderers on/off. Only do when they change mismatch to avoid unnecessary stuff
		if (m_renderer && m_renderer.enabled != GameGUIManager.Visible)
		{
			m_renderer.enabled = GameGUIManager.Visible;  
		}
		
		if (m_onGUIText)
		{
			m_onGUIText.Visible = GameGUIManager.Visible && !FullscreenFader.Visible;
		}
		
		//Turning off meshcolliders... (to interact we need to be in interactive mode)
		if (GameGUIManager.Interactive && gameObject.layer != Layer.Default)
		{
            gameObject.layer = Layer.Default;
        }
        else if (!GameGUIManager.Interactive && gameObject.layer != Layer.IgnoreRaycast)
        {
        	gameObject.layer = Layer.IgnoreRaycast;
        }	  
    }
}
