/*
 * Runs a map menu whose pieces and locations follow saved state variables. On open it hides
 * inactive pieces and picks the last newly unlocked piece to fly in from an acquisition start
 * point. It then moves a location indicator onto the current location and a hint effect onto the
 * location holding the current challenge's node. The static instance set in Awake lets AreaHovered
 * update the shared photo and caption from any caller. Markers are placed only after the base
 * opening finishes, and the piece flight holds a SkippableLockout while it runs.
 */
using System.Collections;
using UnityEngine;

public class Map : MenuElement
{
	// If state Visited Var = N we use this key
  [Localizable]
  public const string kUnexploredKey = @"(Unvisited)";
  
  /// <summary>
  /// Set in Awake, so a later Map replaces an earlier one; until it is set, AreaHovered logs an
  /// error and does nothing.
  /// </summary>
  protected static Map m_instance;
  
  // These provide the background and allow effort-less inclusion of particular
  // islands, etc. (or other versions)
  public MapPiece[] Pieces;
  public GameObject LocationIndicator;
  public GameObject MapHintEffect;
  public Sprite PhotoSprite;
  public SpriteText PhotoCaption;
  public SpriteUV UnexploredUV;
  public Transform m_mapAcquisitionStart;
  public float m_acquisitionDuration;


  // GameObjects that encapsulate locations
  protected MapLocation[] m_locations;
  
  /// <summary>
  /// A null location clears caption and photo. A location whose visited variable exists but is
  /// false shows its name plus the unexplored text and no photo. Otherwise, including when there is
  /// no visited variable, it shows the name and photo.
  /// </summary>
  public static void AreaHovered( MapLocation loc )
  {
    if( !m_instance )
    {
      Debug.LogError( "No instance of map!" );
      return;
    }
    
    if( loc == null )
    {
      m_instance.PhotoCaption.Text = string.Empty;
      m_instance.PhotoSprite.SetSpriteUV(null);
    }
    else if ( loc.VisitedVar != null && !loc.VisitedVar.Value )
    {
      m_instance.PhotoCaption.Text = LocalText.Get( loc.PrettyName ) + "\n" + LocalText.Get( kUnexploredKey );
      m_instance.PhotoSprite.SetSpriteUV(null);
    }
    else
    {
      m_instance.PhotoCaption.Text = LocalText.Get( loc.PrettyName );
      m_instance.PhotoSprite.SetSpriteUV( loc.Photo );
    }
  }
  
  protected override void Awake()
  {
    m_instance = this;
    
    base.Awake();
  }
  
  protected override IEnumerator PlayOpen()
  {
    // Locations are gathered from children on the first open and reused after that.
    if ( m_locations == null )
    {
      m_locations = GetComponentsInChildren<MapLocation>();
    }
    
    MapPiece mapPieceToAnimateIn = null;
    
    foreach( MapPiece l_CPiece in Pieces )
    {
      if ( l_CPiece.ActiveVar != null && !l_CPiece.ActiveVar.Value )
      {
        // Pieces that are already viewed or have no variables keep whatever active state they had.
        l_CPiece.PieceObject.SetActive(false);
      }
      // If the piece has never been viewed, we need to update the icon
      // for next time, and prepare for an animation of the icon
      else if ( l_CPiece.ViewedVar != null && !l_CPiece.ViewedVar.Value )
      {
        l_CPiece.ViewedVar.Value = true;
        // Marking the piece viewed here means it flies in only on this first open; it stays hidden
        // until the base opening is done.
        l_CPiece.PieceObject.SetActive(false);
        
        // Only one piece animates in; show any earlier new piece at once
        if ( mapPieceToAnimateIn != null )
        {
          mapPieceToAnimateIn.PieceObject.SetActive(true);
        }
        // With unviewed pieces A then B, A is shown at once and B is the one that flies in.
        mapPieceToAnimateIn = l_CPiece;
      }
    }
    
    // Both markers wait at the acquisition point while the base opening plays.
    LocationIndicator.transform.position = m_mapAcquisitionStart.position;
    MapHintEffect.transform.position = m_mapAcquisitionStart.position;

    yield return StartCoroutine( base.PlayOpen() );
    
    string hintLocationString = ChallengeGraph.GetChallenge().Location;
    MapLocation currentLoc = null;
    // Falls back to the acquisition point when no location contains the challenge's node. If
    // several do, the last one in child order wins.
    Vector3 hintLoc = MapHintEffect.transform.position;
    
    foreach( MapLocation loc in m_locations )
    {
      if ( loc.IsCurrent )
      {
        currentLoc = loc;
        AreaHovered( loc );
      }
      
      if ( loc.ContainsNode( hintLocationString ) )
      {
        // Offset one unit along negative Z from the location.
        hintLoc = loc.transform.position - Vector3.forward;
      }
    }
    
    // The indicator moves to the current location only after the piece has finished its flight.
    if ( mapPieceToAnimateIn != null )
    {
      mapPieceToAnimateIn.PieceObject.SetActive(true);
      yield return StartCoroutine( AnimateMapPieceAcquisition( mapPieceToAnimateIn ) );
    }
    
    if ( currentLoc != null )
    {
      LocationIndicator.transform.position = currentLoc.transform.position;
    }
    
    if( LocationIndicator.animation )
    {
      LocationIndicator.animation.Play();
    }
    
    MapHintEffect.transform.position = hintLoc;
  }

  /// <summary>
  /// Eases the piece from the start transform to its placed pose with smoothstep; at half the
  /// duration it is halfway. It then snaps exactly to the end pose. The lockout is held for the
  /// whole flight.
  /// </summary>
  protected IEnumerator AnimateMapPieceAcquisition( MapPiece piece )
  {
    SkippableLockout.Add();
    
    Vector3 startPos = m_mapAcquisitionStart.position;
    Quaternion startRot = m_mapAcquisitionStart.rotation;

    Vector3 endPos = piece.PieceObject.transform.position;
    Quaternion endRot = piece.PieceObject.transform.rotation;

    float t = 0f;
    // A zero or negative duration skips the loop and places the piece at once.
    while ( t < m_acquisitionDuration )
    {
      float percent = Mathf.SmoothStep( 0f, 1f, t / m_acquisitionDuration );
      piece.PieceObject.transform.position = Vector3.Lerp( startPos, endPos, percent );
      piece.PieceObject.transform.rotation = Quaternion.Lerp( startRot, endRot, percent );
			yield return 1;
      t += Time.deltaTime;
    }
    
    piece.PieceObject.transform.position = endPos;
    piece.PieceObject.transform.rotation = endRot;
    
    SkippableLockout.Subtract();
  }
}
