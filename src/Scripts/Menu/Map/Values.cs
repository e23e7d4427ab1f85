/*
 * Map data. MapPiece pairs a map object with state flags, and MapLocation decides by name rules
 * whether a scene node belongs to it. MapLocation reports itself to Map while hovered.
 */
using System;
using UnityEngine;

[Serializable]
public class MapPiece
{
  public StateBool ActiveVar;
  public StateBool ViewedVar;
  public GameObject PieceObject;
}

public class MapLocation : MonoBehaviour
{
  public string			PrettyName;
  public string[]			IncludePrefix;
  public string[]			IncludeSpecific;
  public string[]			ExcludeSpecific;
  public SpriteUV			Photo;
  public StateBool VisitedVar;
  
  public bool IsCurrent
  {
    get
    {
      return ContainsNode( Node.CurrentNode.NodeName );
    }
  }
  
  public bool ContainsNode( string nodeName )
  {
    // Matching is case-insensitive, and exclusion is checked first and beats both include lists.
    // Example: prefix "cave" with exclude "cave_exit" rejects "Cave_Exit" but accepts "cave_2".
    string lowerNodeName = nodeName.ToLower();
    
    if (Array.Exists<string>( ExcludeSpecific, delegate(string x) { return x.ToLower() == lowerNodeName; } ) )
    {
      return false;
    }
    
    if (Array.Exists<string>( IncludePrefix, delegate(string x) { return lowerNodeName.StartsWith(x.ToLower()); } ) )
    {
      return true;
    }
    
    if (Array.Exists<string>( IncludeSpecific, delegate(string x) { return x.ToLower() == lowerNodeName; } ) )
    {
      return true;
    }

    return false;
  }
  
  protected void Update()
  {
    // This runs every frame, so Map.AreaHovered is called repeatedly while the pointer stays on
    // this location.
    if ( HybridInput.LastHovered == gameObject )
    {
      Map.AreaHovered(this);
    }
  }
}
