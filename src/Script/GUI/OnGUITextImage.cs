/*
 * Draws the inherited label text with an optional image centered above or below it, inside m_rect
 * under the adjusted screen matrix. Unlike the base class, it ignores m_UITransform and takes its
 * style from FontManager.MakeSubstituteStyle instead of setting the font itself.
 */
using UnityEngine;

[AddComponentMenu("GUI/OnGUI Text + Image")]
public class OnGUITextImage : OnGUIText
{
	public OnGUITextImagePlacement m_placement;
	
	public Texture Image { get; set; }

	override protected void OnGUI()
	{
		if (!Visible)
			return;
        
		GUI.matrix = Screenx.AdjustedMatrix;
        GUILayout.BeginArea(m_rect);
        
        // Flexible space at both ends centers the stack vertically; skipping the leading one pins
        // it to the top of the area.
        if (!m_alignToTop)
        	GUILayout.FlexibleSpace();
	    
        if (m_placement == OnGUITextImagePlacement.ABOVE && Image != null)        
        {
	        GUILayout.BeginHorizontal();
	        GUILayout.FlexibleSpace();
	        GUILayout.Label(Image);
	        GUILayout.FlexibleSpace();
	        GUILayout.EndHorizontal();
	    }
       
		GUIStyle style = (m_skin == null) ? m_style : m_skin.GetStyle(m_styleInSkin);
		
		// Replace style font with our substitute font
		style = FontManager.MakeSubstituteStyle(style);
	
	    GUILayout.Label(Text, style);
	    
        if (m_placement == OnGUITextImagePlacement.BELOW && Image != null)
	    {
	    	GUILayout.BeginHorizontal();
	    	GUILayout.FlexibleSpace();
	    	GUILayout.Label(Image);
	    	GUILayout.FlexibleSpace();
	    	GUILayout.EndHorizontal();
	    }
	    
        GUILayout.FlexibleSpace();
        
        GUILayout.EndArea();
	}
}
