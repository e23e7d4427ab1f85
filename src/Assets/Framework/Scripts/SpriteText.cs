using UnityEngine;

/// <summary>
/// Generates a mesh for given text using an attached MeshFilter and font
/// </summary>
[AddComponentMenu("Text/SpriteText"), RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class SpriteText : MonoBehaviour
{
    [SerializeField]
    protected SpriteFont    m_font = null;          // which font to use to build the mesh

    [SerializeField]
    protected string        m_text = null;          // the text displayed

    [SerializeField]
    protected TextAnchor    m_anchor;               // anchor for the text --- Upper, Middle, or Lower with left center and right positioning

    [SerializeField]
    protected TextAlignment m_alignment;            // text block alignment --- Left, center, or right

    [SerializeField]
    protected float         m_wrapWidth;            // the width in raw pixels that the text should be wrapped

    [SerializeField]
    protected float         m_lineSpacing = 1.0f;   // line spacing multiplier
    protected bool          m_rebuildMesh = true;

    /// <summary>
    /// The font. Used an object reference so that font data will be saved with the scene (good idea?)
    /// </summary>
    public SpriteFont Font
    {
        get
        {
            return m_font;
        }

        set
        {

            if (m_font != value)
            {
                this.m_font = value;
                RequestMeshRebuild();
            }
        }
    }

    /// <summary>
    /// The text to render as a mesh.
    /// </summary>
    public string Text
    {
        get
        {
            return m_text;
        }
        set
        {
            if (m_text != value)
            {
                m_text = value;
                RequestMeshRebuild();
            }
        }
    }

    /// <summary>
    /// Text anchor causes the offset from the center to be calculated in different ways. Mostly trivial things.
    /// Upper Left      |   Upper Center     |   Upper Right
    /// Middle Left     |   Middle Center    |   Middle Right
    /// Lower Left      |   Lower Center     |   Lower Right
    /// </summary>
    public TextAnchor Anchor
    {
        get
        {
            return m_anchor;
        }
        set
        {
            if (m_anchor != value)
            {
                m_anchor = value;
                RequestMeshRebuild();
            }
        }
    }

    /// <summary>
    /// TextAlignment Enum:
    /// Left justification will align everything at the start indent. This might be better defined as the
    /// line leader being positioned at the start indent.
    /// 
    /// Center justification will center each line horizontally within the text block. The cursor will not 
    /// necessarily start at the origin.
    /// 
    /// Right justified will align the right-most part of each line to the same x position.
    /// 
    /// </summary>
    public TextAlignment Alignment
    {
        get
        {
            return m_alignment;
        }
        set
        {
            if (m_alignment != value)
            {
                m_alignment = value;
                RequestMeshRebuild();
            }
        }
    }

    public float LineSpacing
    {
        get
        {
            return m_lineSpacing;
        }
        set
        {
            if (m_lineSpacing != value)
            {
                m_lineSpacing = value;
                RequestMeshRebuild();
            }
        }
    }

    public float WrapWidth
    {
        get
        {
            return m_wrapWidth;
        }
        set
        {
            if (m_wrapWidth != value)
            {
                m_wrapWidth = value;
                RequestMeshRebuild();
            }
        }
    }

    /// <summary>
    /// Marks the mesh build flag true so that it will be rebuilt before rendering the next time. 
    /// Calls should be cheap to make - though in-editor build is immediately called for faster previews
    /// </summary>
    [ContextMenu("Rebuild Mesh")]
    public void RequestMeshRebuild()
    {
        m_rebuildMesh = true;
        if (Application.isEditor && !Application.isPlaying)
        {
            RebuildMesh();
        }
    }

    /// <summary>
    /// Rebuild the mesh that represents this text object. Normally postponed until next Late Update, though
    /// this may be invoked directly for in-editor updates. If the text gets rebuilt multiple times in a
    /// single frame, the actual build is only called in LateUpdate.
    /// </summary>
    protected virtual void RebuildMesh()
    {
        m_rebuildMesh = false;

        if (Font == null)
        {
            Debug.LogError("Cannot rebuild mesh with no Font", this);
            return;
        }

        // Try the substitute if the font is for a non-supported device
        SpriteFont font = FontManager.GetSubstituteSpriteFont(Font);

        var mesh = font.BuildMesh(Text, Alignment, Anchor, LineSpacing, false, WrapWidth);

        // Set texture on the material
        if (renderer && renderer.material)
        {
            renderer.material.mainTexture = font.Texture;
        }

        // Clean up old meshes
        var meshFilter = GetComponent<MeshFilter>();
        if (meshFilter != null)
        {
            // Typical interface changes
            if (!Application.isEditor || Application.isPlaying)
            {
                Destroy(meshFilter.sharedMesh);
            }
            else
            {
                DestroyImmediate(meshFilter.sharedMesh);
            }
        }

        // Set mesh
        meshFilter.sharedMesh = mesh;
    }

    /// <summary>
    /// Only rebuild the mesh once during LateUpdate if rebuild was requested
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (m_rebuildMesh)
        {
            RebuildMesh();
        }
    }
}
