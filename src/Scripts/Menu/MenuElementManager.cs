/*
 * Coordinates menu elements through one static instance. m_bEnabled lets only one transition run
 * at a time: it is cleared when one starts and set again by DelayedEnable after the relevant open
 * or close time. Opening or toggling enables the collider, and DelayedEnable disables it and
 * raises OnMenuElementsClosed once nothing is open. ShowWithOthers elements open whenever another
 * element opens.
 */
using UnityEngine;
using System.Collections;

public class MenuElementManager : MonoBehaviour
{
  public MenuElement[] Elements;
  public SlidingCluster Cluster;
  
  /// <summary>
  /// A second instance only logs a warning in Awake, so it is never used.
  /// </summary>
  protected static MenuElementManager		s_CInstance;
  
  protected bool							m_bEnabled;
  protected Collider						m_CCollider;
  
  
  public delegate void MenuElementsClosedHandler();
  public static event MenuElementsClosedHandler OnMenuElementsClosed;
	
  private void Awake()
  {
    if ( s_CInstance != null )
    {
      Debug.LogWarning( "An instance of MenuElementManager already exists" );
      return;
    }
    
    s_CInstance = this;
    
    m_bEnabled = true;
    m_CCollider = GetComponent<Collider>();
    m_CCollider.enabled = false;
    
	SystemGUI.OnExitToTitleCleanup += DisableAllElements;
  }
  
  /// <summary>
  /// With no argument, reports whether any element is open; with an argument, whether that element
  /// is open.
  /// </summary>
  public static bool IsElementOpen( MenuElement a_CElement = null )
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return false;
    }
    
    foreach ( MenuElement element in s_CInstance.Elements )
    {
      if ( element != null && element.Open )
      {
        if ( a_CElement == null || element == a_CElement )
        {
          return true;
        }
      }
    }
    
    return false;
  }
  
  public static void EnableFirstElement()
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return;
    }
    
    
    // Runs only when idle and the first slot is filled. Input stays blocked for the first
    // element's open time.
    if ( s_CInstance.m_bEnabled && s_CInstance.Elements.Length > 0 && s_CInstance.Elements[ 0 ] != null )
    {
      s_CInstance.m_bEnabled = false;
      s_CInstance.m_CCollider.enabled = true;
      
      s_CInstance.Elements[ 0 ].Open = true;
      s_CInstance.StartCoroutine( s_CInstance.DelayedEnable( s_CInstance.Elements[ 0 ].OpenTime ) );
      
      foreach ( MenuElement element in s_CInstance.Elements )
      {
        if ( element != null && element.ShowWithOthers )
        {
          element.Open = true;
        }
      }
    }
  }
  
  public static void DisableAllElements()
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return;
    }
    
    // Ignored during another transition. Input returns after the longest close time; for example,
    // close times of 0.3 and 0.5 give a 0.5 second wait.
    if ( s_CInstance.m_bEnabled )
    {
      if ( s_CInstance.Cluster != null && s_CInstance.Cluster.Expanded )
      {
        s_CInstance.Cluster.Toggle( true );
      }
      
      s_CInstance.m_bEnabled = false;
      
      float maxCloseTime = 0f;
      
      foreach ( MenuElement element in s_CInstance.Elements )
      {
        if ( element != null )
        {
          element.Open = false;
          if ( element.CloseTime > maxCloseTime )
          {
            maxCloseTime = element.CloseTime;
          }
        }
      }
      
      s_CInstance.StartCoroutine( s_CInstance.DelayedEnable( maxCloseTime ) );
    }
  }
  
  public static void ToggleElement( MenuElement a_CElement )
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return;
    }
    
    if ( s_CInstance.m_bEnabled )
    {
      s_CInstance.StartCoroutine( s_CInstance.ToggleElementInternal( a_CElement ) );
    }
  }
  
  public static void ToggleElement( string a_strName )
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return;
    }
    
    // Only the first element whose name matches is toggled.
    if ( s_CInstance.m_bEnabled )
    {
      foreach ( MenuElement element in s_CInstance.Elements )
      {
        if ( element != null && element.name == a_strName )
        {
          s_CInstance.StartCoroutine( s_CInstance.ToggleElementInternal( element ) );
          break;
        }
      }
    }
  }
  
  protected IEnumerator ToggleElementInternal( MenuElement a_CElement )
  {
    s_CInstance.m_bEnabled = false;
    s_CInstance.m_CCollider.enabled = true;
    
    float waitTime = 0f;
    
    foreach ( MenuElement element in s_CInstance.Elements )
    {
      // If the target is closing, all other elements close; if it is opening, only those not
      // marked ShowWithOthers close. The target changes after the longest of their close times.
      if ( element != null && element != a_CElement )
      {
        if ( !element.ShowWithOthers || a_CElement.Open )
        {
          element.Open = false;
          if ( element.CloseTime > waitTime )
          {
            waitTime = element.CloseTime;
          }
        }
      }
    }
    
    yield return new WaitForSeconds( waitTime );
    
    if ( a_CElement != null )
    {
      a_CElement.Open = !a_CElement.Open;
      
      // Keeps the cluster expanded exactly when the target is open.
      if ( s_CInstance.Cluster != null && a_CElement.Open != s_CInstance.Cluster.Expanded )
      {
        s_CInstance.Cluster.Toggle( true );
      }
      
      if ( a_CElement.Open )
      {
        foreach ( MenuElement element in s_CInstance.Elements )
        {
          if ( element != null && element.ShowWithOthers )
          {
            element.Open = true;
          }
        }
      }
      
      StartCoroutine( DelayedEnable( a_CElement.Open ? a_CElement.OpenTime : a_CElement.CloseTime ) );
    }
  }

  public static void ToggleCluster()
  {
    if ( s_CInstance == null )
    {
      Debug.LogError( "No instance of MenuElementManager exists" );
      return;
    }
    
    s_CInstance.Cluster.Toggle( false );
  }

  /// <summary>
  /// If nothing is open after the delay, the collider is switched off and listeners are notified.
  /// </summary>
  protected IEnumerator DelayedEnable( float a_fSeconds )
  {
    yield return new WaitForSeconds( a_fSeconds );
    
    m_bEnabled = true;
    
    if ( !IsElementOpen() )
    {
      m_CCollider.enabled = false;
      
      if ( OnMenuElementsClosed != null )
      {
        OnMenuElementsClosed();
      }
    }
  }
  
  public static bool IsWaiting
  {
    get
    {
      return s_CInstance == null ? false : !s_CInstance.m_bEnabled;
    }
  }
  
  public void OnInputUp()
  {
    // Closes everything when no lockout is held, or when exactly one is held and OverrideLockout
    // is set.
    if ( SkippableLockout.Count == 0 || SkippableLockout.Count == 1 && OverrideLockout )
    {
      DisableAllElements();
    }
  }
  
  /// <summary>
  /// Stored in the local z position, where any nonzero z reads as true. Setting it writes -490 or 0
  /// and keeps x and y.
  /// </summary>
  public static bool OverrideLockout
  {
    get
    {
      return s_CInstance != null && s_CInstance.transform.localPosition.z != 0f;
    }
    set
    {
      if ( s_CInstance == null )
      {
        Debug.LogError( "No instance of MenuElementManager exists" );
        return;
      }
      
      s_CInstance.transform.localPosition = new Vector3( s_CInstance.transform.localPosition.x, s_CInstance.transform.localPosition.y, value ? -490f : 0f );
    }
  }
}
