/*
 * Parses the static m_credits lines into groups and shows one group at a time through OnGUI:
 * fading it in while sliding it into place, holding it, then fading it out while sliding on. Start
 * builds the groups and then runs the timing loop, setting the fade flags and times that OnGUI
 * reads each frame. After every group has shown, it loads m_exitToLevel unless a SkippableLockout
 * is active. Spoiler lines are dropped unless ShowSpoilers is true.
 */
using UnityEngine;
using System.Collections; 
using System.Collections.Generic;

[AddComponentMenu("GUI/Credits")]
public class Credits : MonoBehaviour
{
	/// <summary>
	/// One display line parsed from a credit string. Text before a tab holds flag letters (s
	/// spoiler, h header, b break, l localized), and text after it is either the shown text or a
	/// LocalText key. A string with no tab is plain, flagless text; an empty string gives an empty
	/// line that still takes a slot in its group.
	/// </summary>
	protected class Credit
	{
		public bool IsBreak;
		public bool IsSpoiler;
		public bool IsLocalized;
		public bool IsHeader;
		public string Text;
		public Vector2 LayoutSize;

		public Credit( string creditLine )
		{
			string[] split = creditLine.Split( new char[] { '\t' } );
			if( split.Length == 1 )
			{
				Text = split [ 0 ];
			}
			else
			{
				IsSpoiler = split [ 0 ].Contains( "s" );
				IsHeader = split [ 0 ].Contains( "h" );
				IsBreak = split [ 0 ].Contains( "b" );
				IsLocalized = split [ 0 ].Contains( "l" );
				// Flags match by letter anywhere in the prefix, so "hl" marks a line as both
				// header and localized.
				Text = ( IsLocalized ? LocalText.Get( split[ 1 ] ) : split [ 1 ] );
			}
		}

		/// <summary>
		/// Measures the rendered size with the header or name style; Finish runs this before OnGUI
		/// uses LayoutSize.
		/// </summary>
		public void CalcSize( GUIStyle normalStyle, GUIStyle headerStyle )
		{
			if( IsHeader )
			{
				LayoutSize = headerStyle.CalcSize( new GUIContent ( Text ) );
			}
			else
			{
				LayoutSize = normalStyle.CalcSize( new GUIContent ( Text ) );
			}
		}
	}

	/// <summary>
	/// A run of lines between break markers. Add appends lines until a break arrives, and then
	/// Finish measures every line, sums the heights and marks the group done.
	/// </summary>
	protected class CreditGroup
	{
		private Credits m_source;
		private List<Credit> m_credits = new List<Credit>();

		public CreditGroup( Credits source )
		{
			m_source = source;
		}

		public List<Credit> Lines
		{
			get { return m_credits; }
		}

		public float TotalHeight
		{
			get; protected set;
		}

		public float ScrollingHeight
		{
			get; protected set;
		}

		public int Count
		{
			get { return m_credits.Count; }
		}

		public bool Finished
		{
			get; private set;
		}

		public void Add( string creditLine )
		{
			Credit newCredit = new Credit( creditLine );

			// Hidden spoilers are discarded before their flags are read, so a spoiler break line
			// doesn't end the group either.
			if( m_source.ShowSpoilers || ( !newCredit.IsSpoiler ) )
			{
				if( newCredit.IsBreak )
				{
					Finish();
				}
				else
				{
					m_credits.Add( newCredit );
				}
			}
		}

		public void Finish()
		{
			TotalHeight = 0;

			for( int i = 0; i < Lines.Count; ++i )
			{
				Lines [ i ].CalcSize( m_source.m_skin.GetStyle( m_source.m_nameStyle ), m_source.m_skin.GetStyle( m_source.m_headingStyle ) );
				TotalHeight += Lines [ i ].LayoutSize.y;
			}

			if( Lines.Count > 0 )
				ScrollingHeight = TotalHeight - Lines [ 0 ].LayoutSize.y;

			Finished = true;
		}
	}

	public bool ShowSpoilers
	{
		// If m_showSpoilerCreditsVar tests false, spoilers are shown; otherwise its Value decides.
		get { return (!m_showSpoilerCreditsVar) || m_showSpoilerCreditsVar.Value; }
	}

	/// <summary>
	/// Credit script, one display line per string, in the tab-prefixed format Credit parses; each
	/// "b" line closes a group, so the lines between breaks appear on screen together.
	/// </summary>
	public static string[] m_credits = {

		"hl\tThe Beast of Lycan Isle",
		"b\t",
		"hl\tA Silverback Games Production",
		"b\t",
		"hl\tExecutive Producers",
		"Rupert Harrow",
		"Maren Ardley",
		"b\t",
		"hl\tLead Developer",
		"Felix Pemberton",
		"b\t",
		"hl\tProgrammers",
		"Otto Lindqvist",
		"Hugo Farrant",
		"Milo Thackeray ",
		"Felix Pemberton",
		"b\t",
		"hl\tWriters",
		"Rupert Harrow",
		"Milo Thackeray",
		"Tobias Renwick",
		"Felix Pemberton",
		"Silas Okafor",
		"Wren Aldous",
		"Gideon Fenwick",
		"b\t",
		"hl\tProject Manager",
		"Gideon Fenwick",
		"b\t",
		"hl\tArt 2d",
		"Rowan Whitlock",
		"Maren Ardley",
		"Felix Pemberton",
		"Wren Aldous",
		"b\t",
		"hl\tArt 3d",
		"Tobias Renwick",
		"Silas Okafor",
		"Wren Aldous",
		"Casper Holloway",
		"Ezra Penrose",
		"Rowan Whitlock",
		"Rupert Harrow",
		"b\t",
		"hl\tVoices",
		"Imogen Ashby",
		"Corwin Blythe",
		"Delphine Marlow",
		"Rupert Harrow",
		"b\t",
		"hl\tOriginal Music",
		"Barnaby Quince",
		"",
		"hl\tSound Design",
		"Gideon Fenwick",
		"Posy Vantreight",
		"b\t",
		"hl\tTesting",
		"Anouk Belmonte",
		"Rosalind Ekwueme",
		"Tamsin Greaves",
		"Ottilie Marsh",
		"Edwina Stroud",
		"Beatrix Pemberton",
		"Posy Vantreight",
		"b\t",
		"hl\tTesting",
		"Juniper Ardley",
		"Lionel Drummond",
		"Rowan Whitlock",
		"Nell Aster Whitlock",
		"Saffron Fenwick",
		"Clemence Vantreight",
		"Ezra Penrose",
		"b\t",
		"hl\tTesting",
		"Agatha Fenwick",
		"Ivo Castellan",
		"Linnea Crowther",
		"Esme Dunmore",
		"Alaric Holloway",
		"Honora Sallis",
		"Jasper Harrow",
		"b\t",
		"hl\tTesting",
		"Ambrose Kettering",
		"Theda Wynne",
		"Lionel Drummond",
		"Lucan Tsai",
		"Percival Oakes",
		"Casper Holloway",
		"Ines Varga",
		"b\t",
		"hl\tTesting",
		"Caspian Rourke",
		"Maeve Thornbury",
		"Callum Brodie",
		"",
		"",
		"",
		"",
		"b\t",
		"hl\tSpecial Thanks",
		"Bertram Ardley",
		"Leopold Wendt",
		"Cedric Ashgrove",
		"Verity Kilbride",
		"",
		"l\tMr. Pettigrew for the coffee",
		"",
		"l\tMoonlight Sonata recording by Roland Eastlake for",
		"The Musopen Project"
	};

	public string m_exitToLevel;
	/// <summary>
	/// Hold time per group is m_baseDelay plus m_perNameDelay for each line, counting headers and
	/// blank lines, e.g. 2 + 0.5 × 6 lines = 5 s.
	/// </summary>
	public float m_baseDelay;
	public float m_perNameDelay;
	public float m_betweenEntryDelay;

	public GUISkin m_skin;
	public string m_headingStyle;
	public string m_nameStyle;
	/// <summary>
	/// m_fadeTime is the length of each fade; m_fadeOffset is how far a group slides vertically
	/// during a fade.
	/// </summary>
	public float m_fadeTime;
	public float m_fadeOffset;

	public StateBool m_showSpoilerCreditsVar;

	protected bool m_transitioning = false;
	protected int m_startIndex;
	protected int m_stopIndex;
	/// <summary>
	/// Start and end times of the current fade, written by the Start loop and read by OnGUI.
	/// </summary>
	protected float m_startTime;
	protected float m_endTime;
	/// <summary>
	/// Both flags false means OnGUI draws the group fully opaque and in place.
	/// </summary>
	protected bool m_fadeIn = false;
	protected bool m_fadeOut = false;
	protected List<CreditGroup> m_groups;
	protected CreditGroup m_currentGroup;

	protected IEnumerator Start()
	{
		m_groups = new List<CreditGroup>();
		m_currentGroup = new CreditGroup( this );

		int creditCount = m_credits.Length;
		for( int i = 0; i < creditCount; ++i )
		{
			m_currentGroup.Add( m_credits[ i ] );
			// A group is stored once a break has finished it and it holds lines, and a fresh group
			// takes over.
			if( ( m_currentGroup.Finished ) && ( m_currentGroup.Count > 0 ) )
			{
				m_groups.Add( m_currentGroup );
				m_currentGroup = new CreditGroup( this );
			}
		}

		// Lines after the last break form a final group, which still needs Finish to be measured.
		if( m_currentGroup.Count > 0 )
		{
			m_currentGroup.Finish();
			m_groups.Add( m_currentGroup );
		}

		for( int i = 0; i < m_groups.Count; ++i )
		{
			m_currentGroup = m_groups [ i ];

			m_startTime = Time.time;
			m_endTime = Time.time + m_fadeTime;
			m_fadeOut = false;
			m_fadeIn = true;
			yield return new WaitForSeconds( m_fadeTime );

			m_fadeIn = false;
			yield return new WaitForSeconds( m_baseDelay + ( m_perNameDelay * m_currentGroup.Count ) );

			m_startTime = Time.time;
			m_endTime = Time.time + m_fadeTime;
			m_fadeOut = true;
			yield return new WaitForSeconds( m_fadeTime + m_betweenEntryDelay );
		}

		// With a lockout active the scene stays, and OnGUI keeps drawing the last group at zero
		// alpha.
		if (!SkippableLockout.Active) {
			SceneLoader.LoadSceneThroughWhite (m_exitToLevel);
		}
	}	

	protected void OnGUI()
	{
		GUI.matrix = Screenx.AdjustedMatrix;

		float alpha;
		float offset;
		
		// InverseLerp clamps to 0..1. During a fade-in the group slides from m_fadeOffset to its
		// place while alpha rises; during a fade-out it moves on to -m_fadeOffset while alpha
		// falls. E.g. halfway through a fade-in with offset 40: alpha 0.5, offset 20.
		if( m_fadeIn )
		{
			alpha = Mathf.InverseLerp( m_startTime, m_endTime, Time.time );
			offset = m_fadeOffset * ( 1f - Mathf.InverseLerp( m_startTime, m_endTime, Time.time ) );
		}
		else if( m_fadeOut )
		{
			alpha = 1f - Mathf.InverseLerp( m_startTime, m_endTime, Time.time );
			offset = -m_fadeOffset * Mathf.InverseLerp( m_startTime, m_endTime, Time.time );
		}
		else
		{
			alpha = 1f;
			offset = 0f;
		}
		
		GUI.color = new Color ( 1f, 1f, 1f, alpha );
		
		float yOffset = 0f;
		for( int i = 0; i < m_currentGroup.Count; ++i )
		{
			Credit c = m_currentGroup.Lines [ i ];
			GUIStyle style;
			float x = 0f;
			// Headers sit at x 200, and names are indented 20 more.
			if( c.IsHeader )
			{
				style = m_skin.GetStyle( m_headingStyle );
			}
			else
			{
				style = m_skin.GetStyle( m_nameStyle );
				x = 20f;
			}

			// Centres the group vertically, e.g. height 600 with TotalHeight 200 puts the first
			// line at y 200 plus the fade offset.
			GUI.Label( new Rect ( 200f + x, offset + yOffset + ( ( Screenx.NormalScreen.height - m_currentGroup.TotalHeight ) / 2f ), c.LayoutSize.x, c.LayoutSize.y ), c.Text, style );
			yOffset += c.LayoutSize.y;
		}
	}
}
