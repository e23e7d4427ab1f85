/*
 * Animates a menu panel in and out. Setting Open runs a coroutine that moves, rotates and scales
 * the panel between two transforms while fading its mesh colours. The panel is activated before
 * opening and deactivated after closing. Awake fills any missing transform with a copy of the
 * current pose, and Start records each renderer's colour before hiding the object; those recorded
 * colours are what the fade returns to.
 */
using UnityEngine;
using System.Collections;

public class MenuElement : MonoBehaviour
{
  public AudioClip		OpenSound;
  public AudioClip		CloseSound;
  public Transform		StartTransform;
  public Transform		OpenTransform;
  public Transform		EndTransform;
  public Color			StartColor;
  public Color			EndColor;
  public float			OpenTime;
  public float			CloseTime;
  public bool				ShowWithOthers;
  
  private bool			m_bOpen;
  private Renderer[]		m_CRenderers;
  private Color[]			m_vColours;

  protected virtual void Awake()
  {
    // A missing transform copies the current placement, so that part of the motion stays in place.
    if ( StartTransform == null )
    {
      StartTransform = CopyTransform();
    }
    
    if ( OpenTransform == null )
    {
      OpenTransform = CopyTransform();
    }
    
    if ( EndTransform == null )
    {
      EndTransform = CopyTransform();
    }
  }
  
  protected virtual void Start()
  {
    m_CRenderers = GetComponentsInChildren<MeshRenderer>();
    m_vColours = new Color[ m_CRenderers.Length ];
    for ( int i = 0; i < m_vColours.Length; i++ )
    {
      m_vColours[ i ] = m_CRenderers[ i ].material.color;
    }
    
    m_bOpen = false;
    
    gameObject.SetActive( false );
  }
  
  private Transform CopyTransform()
  {
    // The copy is a new GameObject under the same parent, holding world position and rotation. All
    // three copies get the "OpenTransform" suffix.
    Transform transform = new GameObject().transform;
    transform.position = this.transform.position;
    transform.eulerAngles = this.transform.eulerAngles;
    transform.localScale = this.transform.localScale;
    transform.name = name + "OpenTransform";
    transform.transform.parent = this.transform.parent;
    
    return transform;
  }
  
  public bool Open
  {
    get
    {
      return m_bOpen;
    }
    set
    {
      // Assigning the value the property already holds does nothing.
      if ( value != m_bOpen )
      {
        m_bOpen = value;
        
        if ( m_bOpen )
        {
          gameObject.SetActive( true );
          StartCoroutine( PlayOpen() );
        }
        else
        {
          StartCoroutine( PlayClose() );
        }
      }
    }
  }
  
  protected virtual IEnumerator PlayOpen()
  {
    // Opening goes from StartTransform to OpenTransform and fades from StartColor to the recorded
    // colours.
    yield return StartCoroutine( StandardAnimation( OpenSound, StartColor, StartTransform, OpenTransform, OpenTime ) );
  }
  
  protected virtual IEnumerator PlayClose()
  {
    // Closing goes from OpenTransform to EndTransform and fades toward EndColor; the object is
    // hidden only after the animation finishes.
    yield return StartCoroutine( StandardAnimation( CloseSound, EndColor, OpenTransform, EndTransform, CloseTime ) );
    
    gameObject.SetActive( false );
  }
  
  protected virtual IEnumerator StandardAnimation( AudioClip a_CSound, Color a_vFadeColor, Transform a_CStartTransform, Transform a_CEndTransform, float a_fTime )
  {
    if ( a_CSound != null )
    {
      AudioManager.PlaySFX( a_CSound );
    }
    
    float t = 0f;
    while ( t < a_fTime )
    {
      // Example: with a_fTime 0.5 and t 0.25, progress is 0.5. If a_fTime is 0, the loop is
      // skipped and the final pose is applied at once.
      float l_fProgress = t / a_fTime;
      transform.position = Vector3.Lerp( a_CStartTransform.position, a_CEndTransform.position, l_fProgress );
      transform.eulerAngles = Vector3.Lerp( a_CStartTransform.eulerAngles, a_CEndTransform.eulerAngles, l_fProgress );
      transform.localScale = Vector3.Lerp( a_CStartTransform.localScale, a_CEndTransform.localScale, l_fProgress );
      
      for ( int i = 0; i < m_CRenderers.Length; i++ )
      {
        if ( m_CRenderers[ i ] != null )
        {
          // Open already holds the target state, so colours run from the fade colour to the
          // original when opening and the other way when closing.
          m_CRenderers[ i ].material.color = Color.Lerp( a_vFadeColor, m_vColours[ i ], Open ? l_fProgress : 1f - l_fProgress );
        }
      }
      
			// Yielding before adding frame time means the first frame shows progress 0.
			yield return 1;
      t += Time.deltaTime;
    }
    
    // The loop stops before progress reaches 1, so the end pose and colours are set exactly here.
    transform.position = a_CEndTransform.position;
    transform.eulerAngles = a_CEndTransform.eulerAngles;
    transform.localScale = a_CEndTransform.localScale;
    
    for ( int i = 0; i < m_CRenderers.Length; i++ )
    {
      if ( m_CRenderers[ i ] != null )
      {
        m_CRenderers[ i ].material.color = Open ? m_vColours[ i ] : a_vFadeColor;
      }
    }
  }
}
