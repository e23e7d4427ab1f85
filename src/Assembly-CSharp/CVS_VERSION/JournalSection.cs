/*
 * Holds one journal section's text and graphic areas. Draw shows them when the section's assigned
 * Page is on the open spread and the section is active or has no ActiveVar, and erases them
 * otherwise. Subscribing to ActiveVar lets a change to true mark the section as the Journal's
 * newest page, which the next PlayOpen turns to.
 */
using UnityEngine;

[System.Serializable]
public class JournalSection : MonoBehaviour, IStateListener
{
    public StateBool                ActiveVar;
    public JournalTextSection[]     TextAreas;
    public JournalGraphicSection[]  GraphicAreas;

    //  public properties -------------------------------------------------------------------------
    public int Page { get; set; }

    void Awake()
    {
        if ( ActiveVar != null )
        {
            StateManager.Subscribe( ActiveVar, this );
        }
    }

    void OnDestroy()
    {
        if ( ActiveVar != null )
        {
            StateManager.Unsubscribe( ActiveVar, this );
        }
    }

    /// <summary>
    /// This runs on any change, but only a change to true records the section.
    /// </summary>
    public void OnStateChange()
    {
        if ( ActiveVar.Value )
        {
            Journal.NewestPage = this;
        }
    }
    
    //  public methods ----------------------------------------------------------------------------
    public void  Draw( int a_nLeftPage, int a_nRightPage )
    {
        // For example, on spread 2–3, a section on page 3 draws as a right page. Graphic areas get
        // their index in array order.
        if ( a_nLeftPage == Page || a_nRightPage == Page )
        {
            if ( ActiveVar == null || ActiveVar.Value )
            {
                bool    l_bLeftPage = (a_nLeftPage == Page);
                
                foreach ( JournalTextSection l_CTextSection in TextAreas )
                {
                    l_CTextSection.Draw( l_bLeftPage );
                }
                
                int l_nGraphicNumber = 0;
                
                foreach ( JournalGraphicSection l_CGraphicSection in GraphicAreas )
                {
                    l_CGraphicSection.Draw( l_bLeftPage, l_nGraphicNumber );
                    l_nGraphicNumber++;
                }
                return;
            }
        }
        Erase();
    }

    public void  Erase()
    {
        foreach ( JournalTextSection l_CTextSection in TextAreas )
        {
            l_CTextSection.Erase();
        }
        
        foreach ( JournalGraphicSection l_CGraphicSection in GraphicAreas )
        {
            l_CGraphicSection.Erase();
        }
    }
}
