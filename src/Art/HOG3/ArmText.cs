using UnityEngine;

/// <summary>
/// Draws an arm-wavy, fadein/fadeout text object.
/// </summary>
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
[AddComponentMenu("Text/Arm Text")]
public class ArmText : MonoBehaviour {
    /// <summary>
    /// The sprite font to use for generating the meshes.
    /// </summary>
    public SpriteFont m_font;
    
    /// <summary>
    /// The text to display.
    /// </summary>
    public string m_text;
    
    /// <summary>
    /// The text anchor.
    /// </summary>
    public TextAnchor m_anchor;
    
    /// <summary>
    /// The text alignment.
    /// </summary>
    public TextAlignment m_alignment;

    /// <summary>
    /// The line spacing multiplier.
    /// </summary>
    public float m_lineSpacing = 1;

    /// <summary>
    /// The color of the text.
    /// </summary>
    public Color m_textColor = Color.white;

    /// <summary>
    /// What the fadeParam should be when fully on screen.
    /// </summary>
    public float m_fadeParam;

    // The text that was used for the previous frame
    protected string m_oldText = string.Empty;
    
    // Fade in/out parameters for each character.
    protected float[] m_charParams; 
    
    // Which character is fading in normally, to orchestrate normal fade ins/fade outs
    protected int m_advancingChar;
    
    // The original vertex displacements, so over iterations it doesn't become distorted
    protected Vector3[] m_originalVertices;

    private void Update(){
        // Whether the text has changed
        bool regenerating = (m_oldText != m_text);
        
        // Regenerate if needed
        Mesh mesh;
        if (regenerating) {
            mesh = m_font.BuildMesh(m_text, m_alignment, m_anchor, m_lineSpacing, false, 0);
            
            m_oldText = m_text;

            // Create character fade in/out parameters
            m_charParams = new float[m_text.Length];
            for (int i=0; i<m_charParams.Length; i++)
                m_charParams[i] = Random.Range(-1f, 0f);                                  
        
            // We need to store off mesh's vertices before messing with them, so that we don't draw models off in Q*bert land
            m_originalVertices = mesh.vertices;
        } else {
            mesh = GetComponent<MeshFilter>().sharedMesh;
            if (mesh == null)
                return;
        }
        
        // Perform arm-waving (which involves shaking up/down normally and increasing the amplitude off to fueelios
        // and beyond when waving)
        Vector3[] newVertCoords = mesh.vertices;
        Color[] newColors = new Color[mesh.vertices.Length];
        for (int i=0; i<m_text.Length; i++) {
            Vector3 center = (m_originalVertices[i*4] + m_originalVertices[i*4+1] + m_originalVertices[i*4+2] +
                              m_originalVertices[i*4+3]) / 4;
        
            for (int j=0; j<4; j++) {
                // Fancy fades with arm-waving and normal fading
                newVertCoords[i*4+j] =
                    Vector3.Lerp(center, m_originalVertices[i*4+j], m_fadeParam + m_charParams[i]);

                newColors[i*4+j] = m_textColor;
                newColors[i*4+j].a *= m_fadeParam + m_charParams[i];
            }
        }
            
        // Change the mesh around appropriately
        mesh.vertices = newVertCoords;
        mesh.colors = newColors;
        
        // Blow away the old mesh, since we don't need it anym-- 
        if (regenerating) {
            MeshFilter meshFilter = GetComponent<MeshFilter>();
            if (meshFilter != null)
                Destroy(meshFilter.sharedMesh);

            // Use new mesh
            meshFilter.sharedMesh = mesh;
        }
    }
}
