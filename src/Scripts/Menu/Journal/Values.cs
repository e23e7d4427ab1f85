/*
 * Serialized descriptions of text and graphic blocks placed on the journal's left or right page,
 * plus the code that builds and removes the objects that show them. Each Draw creates a new
 * GameObject under the journal root. Its position comes from a fixed page origin, moved down by a
 * fraction of the page height. Draw stores the object so the matching Erase can destroy it.
 */
using UnityEngine;

[System.Serializable]
public class JournalTextSection
{
  public float WidthFraction = 1f;
  public float VerticalFraction;
  public string TextKey;
  public SpriteFont Font;
  public Material FontMaterial;
  public TextAlignment Alignment;
  private GameObject m_object;
  
  /// <summary>
  /// Each rect's x and y are the page's top-left in root-local space, with a 260 by 400 column;
  /// text is moved down by subtracting from y.
  /// </summary>
  private static readonly Rect LEFT_PAGE = new Rect(-292f, 294f, 260f, 400f);
  private static readonly Rect RIGHT_PAGE = new Rect(68f, 294f, 260f, 400f);
	private static readonly float DEPTH = -2f;
	
  public bool Active { get; set; }
  public bool LeftPage { get; set; }
  
  public void Draw( bool onLeft )
  {
    m_object = new GameObject( "Journal Text" );
    SpriteText spriteText = m_object.AddComponent<PixelCorrectSpriteText>();
    
    // The custom font is used only when both the font and its material are set; otherwise both
    // come from the journal defaults.
    if ( Font != null && FontMaterial != null )
    {
      m_object.renderer.material = FontMaterial;
      spriteText.Font = Font;
    }
    else
    {
      m_object.renderer.material = Journal.GetSpriteFontMaterial();
      spriteText.Font= Journal.GetSpriteFont();
    }
    
    spriteText.Text = LocalText.Get( TextKey );
    spriteText.Alignment = Alignment;
    
    // The anchor follows the alignment, so the position chosen below is the text's left edge,
    // centre or right edge.
    if (Alignment == TextAlignment.Left)
    {
      spriteText.Anchor = TextAnchor.UpperLeft;
    }
    else if (Alignment == TextAlignment.Center)
    {
      spriteText.Anchor = TextAnchor.UpperCenter;
    }
    else // Alignment == TextAlignment.Right
    {
      spriteText.Anchor = TextAnchor.UpperRight;
    }
    
    // Example: left page, WidthFraction 0.5, VerticalFraction 0.25 gives WrapWidth 130, x = -292 +
    // 0.25 * 260 = -227 and y = 294 - 100 = 194. Centred text then sits at -227 + 65 = -162.
    Rect r = onLeft ? LEFT_PAGE : RIGHT_PAGE;
    spriteText.WrapWidth = r.width * this.WidthFraction;
    r.x += ( 1f - this.WidthFraction ) * 0.5f * r.width;
    r.y -= r.height * this.VerticalFraction;
    
    m_object.transform.parent = Journal.GetRoot().transform;
    if (Alignment == TextAlignment.Left)
    {
      m_object.transform.localPosition = new Vector3(r.x, r.y, DEPTH);
    }
    else if (Alignment == TextAlignment.Center)
    {
      m_object.transform.localPosition = new Vector3(r.x + (r.width * this.WidthFraction) * 0.5f, r.y, DEPTH);
    }
    else // (Alignment == TextAlignment.Right)
    {
      m_object.transform.localPosition = new Vector3(r.x + (r.width * this.WidthFraction), r.y, DEPTH);
    }
    m_object.transform.localScale = Vector3.one;
  }
  
  public void Erase()
  {
    Object.Destroy( m_object );
  }
}

[System.Serializable]
public class JournalGraphicSection
{
  public float VerticalFraction;
  public float HorizontalOffset;
  public StateBool ActiveVar;
  public SpriteUV Graphic;
  public Vector3 Scale = Vector3.one;
  public SpriteMaterial SpriteMaterial;
  
  private GameObject m_CObject;
  
  private static readonly float DEPTH = -1f;
  private static readonly Vector3 LEFT_PAGE = new Vector3(-170f, 300f, DEPTH);
  private static readonly Vector3 RIGHT_PAGE = new Vector3(200f, 300f, DEPTH);
  private static readonly float PAGE_HEIGHT = 400f;
	
  public void Draw( bool a_bLeft, int a_nDepth ) 
  {
    // With no ActiveVar the graphic is always drawn; with a false one nothing is created and
    // m_CObject keeps whatever it held before.
    if ( ActiveVar != null && !ActiveVar.Value )
    {
      return;
    }
    
    m_CObject = new GameObject( "Journal Graphic" );

    
    Vector3 position = a_bLeft ? LEFT_PAGE : RIGHT_PAGE;
    position.x += this.HorizontalOffset;
    position.y -= PAGE_HEIGHT * this.VerticalFraction;
    // Each unit of a_nDepth lowers z by one from -1; for example, depth 2 gives z = -3. Text
    // sections sit at a fixed z of -2.
    position.z -= a_nDepth;
    
    m_CObject.transform.parent = Journal.GetRoot().transform;
    m_CObject.transform.localPosition = position;
    m_CObject.transform.localScale = Vector3.one;
    
    Sprite sprite = m_CObject.AddComponent<Sprite>();
    sprite.SpriteMaterial = this.SpriteMaterial;
    sprite.SetSpriteUV(this.Graphic);
    // sprite.transform is m_CObject's transform, so this replaces the unit scale set above.
    sprite.transform.localScale = this.Scale;
  }
  
  
	public void Erase() 
  {
    // The null check keeps Erase harmless when Draw returned early or was never called.
    if ( m_CObject != null ) 
    {
      Object.DestroyImmediate( m_CObject );
    }
	}
}
