/*
 * Presents JournalSections two pages at a time, with an even left page and the odd page after it.
 * PlayOpen gives consecutive page numbers to the active sections in array order and turns to the
 * newest unlocked section, if one is set. It then draws after the base open coroutine. Page
 * controls change CurrentPage and call the static Update to redraw. The static accessors go
 * through a single s_CInstance set in Awake.
 */
using UnityEngine;
using System.Collections;

public class Journal : MenuElement
{
    public JournalSection[]    Sections;
	public JournalPageControl  NextPageControl;
    public JournalPageControl  PrevPageControl;
    public SpriteFont          SpriteFont;
    public Material            SpriteFontMaterial;
    public GameObject          Root;
    public StateInt            CurrentPageVar;

    JournalSection m_CNewestPage;
    
    protected static Journal   s_CInstance = null;    

    //  public static methods ---------------------------------------------------------------------
    public static void  GetAllPages()
    {
        foreach ( JournalSection l_CSection in s_CInstance.Sections )
        {
            if ( l_CSection.ActiveVar != null )
            {
                // Sections without an ActiveVar are always active, so only the ones that have one
                // need setting.
                l_CSection.ActiveVar.Value = true;
            }
        }
    }

    //  monobehaviour methods ---------------------------------------------------------------------
    protected override void  Awake()
    {
        // A duplicate returns before base.Awake, so it skips MenuElement setup entirely.
        if ( s_CInstance != null )
        {
            Debug.LogWarning("Instance of Journal already exists");
            return;
        }
        s_CInstance = this;
        base.Awake();
    }
    
    //  public static methods ---------------------------------------------------------------------
    public static SpriteFont  GetSpriteFont()
    {
        if ( s_CInstance == null )
        {
            Debug.LogError("No instance of Journal exists");
            return  null;
        }
        return  s_CInstance.SpriteFont;
    }
    
    //  public static methods ---------------------------------------------------------------------
    public static Material  GetSpriteFontMaterial()
    {
        if ( s_CInstance == null )
        {
            Debug.LogError("No instance of Journal exists");
            return  null;
        }
        return  s_CInstance.SpriteFontMaterial;
    }
    
    public static GameObject  GetRoot()
    {
        if ( s_CInstance == null )
        {
            Debug.LogError("No instance of Journal exists");
            return  null;
        }
        return  s_CInstance.Root;
    }

    //  public properties -------------------------------------------------------------------------
    public static int  CurrentPage
    {
        get
        {
			return s_CInstance.CurrentPageVar.Value;
        }
        set
        {
			// Odd values round down to the even left page, so 5 becomes 4. Because C# remainders
			// keep the sign, -3 becomes -4.
			s_CInstance.CurrentPageVar.Value = value % 2 == 0 ? value : value - 1;
        }
    }
    
    //  public methods ----------------------------------------------------------------------------
    public static void  Update()
    {
        if ( s_CInstance == null )
        {
            Debug.LogError("No instance of Journal exists");
            return;
        }
        s_CInstance.Draw();
    }

    //  private methods ---------------------------------------------------------------------------
    void  Draw()
    {
        foreach ( JournalSection l_CSection in s_CInstance.Sections )
        {
			l_CSection.Draw( s_CInstance.CurrentPageVar.Value, s_CInstance.CurrentPageVar.Value + 1 );
        }

		// The next control shows only while a page beyond the right-hand one exists. For example,
		// with last page 4, it shows at 2 (3 < 4) and hides at 4.
		s_CInstance.NextPageControl.gameObject.SetActive(s_CInstance.CurrentPageVar.Value + 1 < LastActivePage());
		s_CInstance.PrevPageControl.gameObject.SetActive(s_CInstance.CurrentPageVar.Value > 0);
    }

    void  Erase()
    {
        foreach ( JournalSection l_CSection in s_CInstance.Sections )
        {
            l_CSection.Erase();
        }

		s_CInstance.NextPageControl.gameObject.SetActive(false);
		s_CInstance.PrevPageControl.gameObject.SetActive(false);
    }

    //  public properties -------------------------------------------------------------------------
    public static JournalSection  NewestPage
    {
        set
        {
            s_CInstance.m_CNewestPage = value;
        }
    }
    
    //  public methods ----------------------------------------------------------------------------
    public static int LastActivePage()
    {
        int l_nLargestPageNumber = 0;
        
        // Page numbers come from the last PlayOpen. The result is 0 when no active section has a
        // higher page.
        foreach ( JournalSection l_CSection in s_CInstance.Sections )
        {
            if ( l_CSection.Page > l_nLargestPageNumber )
            {
                //  Deal with pages that aren't active.
                if ( l_CSection.ActiveVar == null || l_CSection.ActiveVar.Value == true )
                {
                    l_nLargestPageNumber = l_CSection.Page;
                }
            }
        }

        return  l_nLargestPageNumber;
    }

    //  protected coroutine methods ---------------------------------------------------------------
    protected override IEnumerator  PlayOpen()
    {
        int l_nCurrentPage = 0;
        //  Set up the page allocations.
        for ( int l_nThisSection = 0 ; l_nThisSection < Sections.Length ; l_nThisSection++ )
        {
            // For example, with sections A active, B inactive and C active, A gets page 0 and C
            // gets page 1, while B keeps its old number. If C is newest, CurrentPage 1 rounds to
            // 0, showing A and C.
            if ( (Sections[l_nThisSection].ActiveVar == null) || (Sections[l_nThisSection].ActiveVar.Value == true) )
            {
                //  This is a new page, so re-calculate the current page too.
                if ( Sections[l_nThisSection] == m_CNewestPage )
                {
                    CurrentPage = l_nCurrentPage;
                    m_CNewestPage = null;
                }
                Sections[ l_nThisSection ].Page = l_nCurrentPage++;
            }
        }

		// The controls stay hidden during the opening animation, and Draw shows the right ones
		// once it finishes.
		NextPageControl.gameObject.SetActive(false);
		PrevPageControl.gameObject.SetActive(false);
        
        yield return StartCoroutine(base.PlayOpen());
        
        Draw();
    }

    protected override IEnumerator  PlayClose()
    {
        Erase();
        
        // This needs a PinchZoom on the same object. Content is erased before zooming out and
        // closing.
        GetComponent< PinchZoom >().ZoomOut();
        
        yield return StartCoroutine(base.PlayClose());
    }
}
