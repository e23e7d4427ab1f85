/*
 * A single journal book: opening and closing run an animated coroutine, OnGUI draws a scrollable
 * list of entries, and clicking an unlocked entry instantiates its page prefab. Each entry's Age
 * counts the state changes since it was unlocked, or is -1 while locked. Ages are saved as the
 * "journal" profile data and used to find the newest entry. The static members all go through
 * m_instance, which Awake sets, so they need a Book to have woken first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


[System.Serializable]
public class JournalPageData
{
    /// <summary>
    /// A null m_var means the entry is always unlocked; otherwise the entry is unlocked while m_var
    /// is true.
    /// </summary>
    public string m_name;
    public GameObject m_prefab;
    public StateBool m_var;
    /// <summary>
    /// Lower is newer among unlocked entries; OnStateChange updates it.
    /// </summary>
    public int Age { get; set; }
}

[AddComponentMenu("")]
public class Book : MonoBehaviour, IStateListener, IProfileData
{
    public AudioClip m_bookOpenSound;

    public AudioClip m_bookCloseSound;

    public AudioClip[] m_pageTurnSound;

    public GameObject m_journalItems;
    public GUISkin m_guiSkin;
    public Rect m_journalListRect;
    public string m_journalListStyle = "label";
    /// <summary>
    /// The number of visible rows; m_checkboxes is indexed by row, so it needs at least this many
    /// items.
    /// </summary>
    public int m_journalListLength = 18;
    public JournalPageData[] m_journalPageData;
    public Sprite[] m_checkboxes;
    public Scrollbar m_scrollbar;

    public const string kUnknownJournalKey = "???";

    protected float m_journalScrollOffset;
    /// <summary>
    /// True means opening. A running ShowBookCoroutine reads this every frame, so a later Open call
    /// can redirect it.
    /// </summary>
    protected bool m_animationDirection;
    protected bool m_animating;

    private static bool m_bookVisibility;
    private static Book m_instance;

    public static bool Open
    {
        get
        {
            return m_bookVisibility;
        }
        set
        {
            // Acts only on an actual change of visibility, so the sound plays once per open or
            // close.
            if (m_instance == null) { Debug.LogWarning("Trying to open/close book, but there's no instance yet."); return; }
            if (value && !m_bookVisibility)
            {
                AudioManager.PlaySFX(m_instance.m_bookOpenSound);
                ShowBook();
            }
            if (!value && m_bookVisibility)
            {
                AudioManager.PlaySFX(m_instance.m_bookCloseSound);
                HideBook();
            }
        }
    }

    public static Transform InstanceTransform { get { return m_instance.transform; } }
    
    /// <summary>
    /// Static, so only one page object exists at a time; LoadJournalPage destroys the previous one.
    /// </summary>
    private static GameObject m_currentPageObject;

    public static void ResetAndHide()
    {
        if (m_instance != null)
        {
            // Passing null destroys the current page without loading another.
            m_instance.LoadJournalPage(null);
            m_instance.m_journalScrollOffset = 0;
            // don't play the sound effect, this is called on state reset
            HideBook();
        }
    }

    /// <summary>
    /// Picks the unlocked entry with the smallest Age. With Ages 3, 0 and 5, the entry at index 1
    /// is shown. On a tie the earlier array entry is kept, and if nothing qualifies no page
    /// changes.
    /// </summary>
    public static void ShowMostRecentJournalEntry()
    {
        JournalPageData newestEntry = null;

        for (int i = 0; i < m_instance.m_journalPageData.Length; i++)
        {
            JournalPageData jp = m_instance.m_journalPageData[i];
            if (jp.m_var && jp.m_var.Value == false) { continue; }

            if (newestEntry == null || jp.Age < newestEntry.Age)
            {
                newestEntry = jp;
            }
        }

        if (newestEntry != null)
        {
            m_instance.LoadJournalPage(newestEntry);
        }
    }

	static void HideBook()
	{
        m_bookVisibility = false;
        // When the book is inactive, only the flag is cleared and no animation runs.
        if (m_instance.gameObject.activeInHierarchy)
        {
            m_instance.StartCoroutine( m_instance.ShowBookCoroutine(false) );            
        }
	}

    private static void ShowBook()
    {
        m_bookVisibility = true;
        // The root is activated before the coroutine starts, because Unity cannot start coroutines
        // on an inactive object.
        m_instance.transform.root.gameObject.SetActive(true);
        m_instance.StartCoroutine(m_instance.ShowBookCoroutine(true));
    }

    /// <summary>
    /// Example: a locked entry sits at -1; on the first change where its var is true it becomes 0,
    /// then 1, 2 and so on.
    /// </summary>
    public void OnStateChange()
    {
        // increment counter of all journal items
        // unless they've never been shown, then set counter to -1
        foreach (JournalPageData j in m_journalPageData)
        {
            if (!j.m_var || j.m_var.Value == true)
            {
                j.Age += 1;
            }
            else
            {
                j.Age = -1;
            }
        }
    }

    public string FileName { get { return "journal"; } }

    public string[] SaveToStrings()
    {
        // One string per entry in array order; LoadFromStrings assigns by the same index.
        string[] ret = new string[m_journalPageData.Length];
        for (int i = 0; i < m_journalPageData.Length; i++)
        {
            ret[i] = m_journalPageData[i].Age.ToString();
        }
        return ret;
    }

    public void LoadFromStrings(string[] strings)
    {
        // Clears the page and scroll first. The strings must not outnumber the entries, and each
        // one must parse as an int or int.Parse throws.
        ResetAndHide();
        for (int i = 0; i < strings.Length; i++)
        {
            m_journalPageData[i].Age = int.Parse(strings[i]);
        }
    }

    protected void Awake()
    {
        // The first Book to wake stays the instance; later ones only warn but still register as
        // profile data.
        if (m_instance != null) 
        { 
            Debug.LogWarning("Multiple instances of Book singleton."); 
        }
        else 
        { 
            m_instance = this; 
        }

        UserProfile.RegisterData(this);
    }

    private void Start()
    {
        foreach(JournalPageData d in m_journalPageData)
        {
            if (d.m_var != null)
            {
                StateManager.Subscribe(d.m_var, this);
            }
        }

        // One pass here sets the ages to match the state at start-up.
        OnStateChange();
    }

    protected void LoadJournalPage(JournalPageData jp)
    {
        if (m_currentPageObject)
        {
            UnityEngine.Object.Destroy(m_currentPageObject);
        }

        // after instantiating a page object, we want to zero out the book scale/position transformations 
        // so the object gets rendered correctly. Remember & restore afterward.
        Vector3 savedScale = transform.localScale;
        Vector3 savedPosition = transform.localPosition;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;

        
        if (jp != null)
        {
            m_currentPageObject = (GameObject)Instantiate(jp.m_prefab, Vector3.zero, Quaternion.identity);
            m_currentPageObject.transform.parent = m_journalItems.transform;
            
            // Only plays when a page is actually loaded, not when clearing with null.
            AudioManager.PlaySFX(m_pageTurnSound);
        }

        transform.localPosition = savedPosition;
        transform.localScale = savedScale;
    }
    
    protected void Update()
    {
        // Example: 25 entries, 18 rows and the scrollbar at 0.5 give 3.5; OnGUI floors it to 3 and
        // shows entries 3 to 20. With fewer entries than rows the offset is 0.
        m_journalScrollOffset = Mathf.Max(0, m_journalPageData.Length - m_journalListLength) * m_scrollbar.Value;
    }
    

    protected void OnGUI()
    {   
        // Only fixed Rects are used, so the GUILayout pass is skipped.
        useGUILayout = false;

        GUI.skin = m_guiSkin;
        GUI.matrix = Screenx.LocalAdjustedMatrix(transform);

        GUI.BeginGroup(Screenx.GroupRect(transform));
        int scrollOffsetRounded = Mathf.FloorToInt(m_journalScrollOffset);

        for (int i = 0; i < m_journalListLength; i++)
        {
            if (i+scrollOffsetRounded < m_journalPageData.Length)
            {
                JournalPageData jp = m_journalPageData[i + scrollOffsetRounded];
                Rect journalEntryRect = Screenx.AdjustedRect(transform, new Rect(
                    m_journalListRect.x, 
                    m_journalListRect.y + (m_journalListRect.height * i),
                    m_journalListRect.width, 
                    m_journalListRect.height));
                // Unlocked entries are buttons with their localized name; locked ones show the
                // kUnknownJournalKey text and hide their checkbox.
                if (!jp.m_var || jp.m_var.Value == true)
                {
                    if (GUI.Button(journalEntryRect, LocalText.Get(jp.m_name), m_journalListStyle))
                    {
                        LoadJournalPage(jp);
                    }
                    m_checkboxes[i].renderer.enabled = true;
                }
                else 
                {
                    GUI.Label(journalEntryRect, LocalText.Get(kUnknownJournalKey), m_journalListStyle);
                    m_checkboxes[i].renderer.enabled = false;
                }
            }
            else 
            {
                // Rows past the end of the list hide their checkbox.
                m_checkboxes[i].renderer.enabled = false;
            }
        }

        GUI.EndGroup();
    }

    protected IEnumerator ShowBookCoroutine(bool open)
    {
        // A second call only flips the direction and exits; the coroutine already running adopts
        // it.
        if (m_animating)
        {
            m_animationDirection = open;
            yield break;
        }
        else
        {
            m_animating = true;
            m_animationDirection = open;
        }

        // Original colors are stored so that every exit path can restore them.
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        Color[] colours = new Color[renderers.Length];
        for (int i = 0; i < colours.Length; i++)
        {
            colours[i] = renderers[i].material.color;
        }

        Vector3 startPos = new Vector3(0, -64, transform.position.z);
        Vector3 endPos = new Vector3(0, 0, transform.position.z);
        Vector3 startScale = new Vector3(0.86f, .97f, 1f);
        Vector3 endScale = Vector3.one;
        Color startColor = Color.white * 0.2f;

        // Runs from 0 to 1 when opening and from 1 to 0 when closing.
        float colorParam = open ? 0 : 1;
        while (m_animationDirection ? colorParam < 1f : colorParam > 0f)
        {
            // Only an opening run that gets reversed ends at once: it restores colors and
            // deactivates the root. A closing run that gets reversed just climbs back toward 1.
            if (open && m_animationDirection == false) 
            {
                // animation has been reversed, so start closing the book from its current state
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].material.color = colours[i];
                }
                m_animating = false;
                
                m_instance.transform.root.gameObject.SetActive(false);
                yield break; // we're done, once the animation has been switched, this coroutine can be killed.                
            }

            // One eased value drives scale, position and color together.
            float cerpU = Mathfx.Cerp01(1,  0, colorParam);

            transform.localScale = Vector3.Lerp(startScale, endScale, cerpU);
            transform.position = Vector3.Lerp(startPos, endPos, cerpU);

            
            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i] != null)
                    renderers[i].material.color = Color.Lerp(startColor, colours[i], cerpU);
            }

            yield return 0;
            // At 3.8 per second, a full open or close takes about 0.26 seconds.
            colorParam += Time.deltaTime * 3.8f * ((m_animationDirection ? 1 : -1));
        }

        // Snaps to the exact end pose and restores the captured colors, since the loop can stop
        // short of or overshoot its target.
        transform.localScale = m_animationDirection ? endScale : startScale;
        transform.position = m_animationDirection ? endPos : startPos;
        for (int i = 0; i < renderers.Length; i++)
        {
            if (renderers[i] != null)
                renderers[i].material.color = colours[i];
        }
        if (m_animationDirection == false) 
        {
            m_instance.transform.root.gameObject.SetActive(false);

        }
        m_animating = false;
    }
}
