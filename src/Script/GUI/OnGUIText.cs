using UnityEngine;

[AddComponentMenu("GUI/OnGUI Text")]
public class OnGUIText : MonoBehaviour
{
	public Rect m_rect;
	
	public GUISkin m_skin;
	public string m_styleInSkin;

	public bool m_alignToTop;
	
	// Used with null skin
	public GUIStyle m_style;
	
	// hook for screen adjusting
	public Transform m_UITransform;
	
	public bool Visible { get; set; }
	
	public string Text { get; set; }
	
	protected Font m_defaultFont;
	
	
	protected void Start()
	{
		// The first time we're used, we want to store away the input font.
		// This is going to serve as the default font that we're going to
		// match based on our language to determine our substitute font.
		
		m_defaultFont = ((m_skin == null) ?
			m_style.font :
			m_skin.GetStyle(m_styleInSkin).font);
	}
	
	
	virtual protected void OnGUI()
	{
		if (!Visible)
			return;
        
		GUIStyle style = new GUIStyle((m_skin == null) ? m_style : m_skin.GetStyle(m_styleInSkin));
		style.font = FontManager.GetSubstituteFont(m_defaultFont);
		
		if (m_UITransform != null)
		{
			GUI.matrix = Screenx.LocalAdjustedMatrix (m_UITransform);
			GUILayout.BeginArea(Screenx.GroupRect(m_UITransform));
			GUILayout.BeginArea(Screenx.AdjustedRect(m_UITransform, m_rect));
			
			if (!m_alignToTop) GUILayout.FlexibleSpace();
			GUILayout.Label(Text, style);
			GUILayout.FlexibleSpace();
			
			GUILayout.EndArea();
			GUILayout.EndArea();
		}
		else
		{
			GUI.matrix = Screenx.AdjustedMatrix;
			GUILayout.BeginArea(m_rect);
	
			if (!m_alignToTop) GUILayout.FlexibleSpace();
			GUILayout.Label(Text, style);
			GUILayout.FlexibleSpace();
			
			GUILayout.EndArea();
		}
	}
}
