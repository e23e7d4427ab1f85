using UnityEngine;

// This class uses a TextMesh to display the TaggedText and updates it based on changes to FontManager's
// current language, and allows the user to change Text at runtime. In the case that you want Text set
// only at the beginning of the game, and you don't care about changing it later, consider using
// Local3dTextAutoshove which is lighter weight
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
[AddComponentMenu("Text/Local 3D Text")]
public class Local3dText : MonoBehaviour, IFontUser
{			
	[SerializeField]
	protected TaggedText m_text;
	public TaggedText Text
	{
		get
		{
			return m_text;
		}
		set
		{
			m_text = value;
			UpdateTextMesh();
		}
	}	
	public TextMesh m_textMesh;
	
	protected Font m_defaultFont;
	
	public void Reset()
	{
		m_textMesh = GetComponent<TextMesh>();
	}
	
    protected void Start()
    {
    	if (!m_textMesh) Reset();
    
		m_defaultFont = m_textMesh.font;
		
		FontManager.RegisterFontUser(this);
		
		// This Start() method is going to get called immediately when a main menu starts game,
		// but before its InitializationModule finishes. This causes font replacement to potentially
		// get the wrong one, so only do it while playing.
		if (Application.isPlaying)
		{
			GetFontReplacement();
		}
		
		UpdateTextMesh();
	}
	
	
	public void LanguageChanged()
	{
		GetFontReplacement();
	}
	
	
	protected void GetFontReplacement()
	{
		m_textMesh.font = FontManager.GetSubstituteFont(m_defaultFont);
		
		// We use the font material to work around a case where an object is
		// instantiated at runtime while a menu scene is active, and the language
		// is switched to Japanese. That restriction aside, we could switch to shared
		// materials (instantiating would happen on demand)
		renderer.material.mainTexture = m_textMesh.font.material.mainTexture;
		
		UpdateTextMesh();
	}
	
	protected void UpdateTextMesh()
	{
		m_textMesh.text = ((m_text != null) ?
			LocalText.Get(Stringx.InterpretEscapeStrings(m_text.text)) :
			string.Empty);
	}
}
