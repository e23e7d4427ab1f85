/*
 * Shows timed, coloured subtitle lines over a translucent backing while a voice clip plays.
 * PlaySubtitle starts the clip and a coroutine on the single instance, which steps through the
 * lines by their times and fades alpha in and out, while OnGUI draws the text. A new play or
 * HaltSubtitle takes a fresh ticket, and older coroutines quit after their next frame.
 * m_activeSubtitleCount backs IsPlaying.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class SubtitleCharacter
{
	public string characterName;
	public Color subtitleColour;
}

[AddComponentMenu("")]
public class Subtitles : MonoBehaviour
{
	public float m_subtitleTransitionTime; // Time in seconds to fade a subtitle in on/off

	public SubtitleCharacter[] m_characters;

	public GameObject m_subtitleBacking;
	
	public GUISkin guiskin;
	public Rect m_subtitleTextRect;
    static Subtitles s_instance;
    static Dictionary<string, List<SubtitleLine>> s_subtitles;
	
	static int m_activeSubtitleCount;
	
	public static bool IsPlaying
	{
		get
		{
			return m_activeSubtitleCount > 0;
		}
	}
	
	public static void PlaySubtitle(SubtitledAudio sta)
	{
		if(sta.audioClip != null)
			AudioManager.PlayVoice(sta.audioClip);
		// Awake must have set s_instance before this call.
		s_instance.DisplayLines(sta.lines);
	}
	
	public static void HaltSubtitle()
	{
		AudioManager.StopVoice();
		s_instance.StopDisplayingLines();
	}
	
	private void DisplayLines(SubtitleLine[] lines)
	{
		StartCoroutine(DisplayLinesCoroutine(lines));
	}
	
	private void StopDisplayingLines()
	{
		GetNewTicket();
		m_alpha = 0;
		m_text = string.Empty;
		UpdateDisplay();
	}
	
	string m_text = string.Empty;
	Color m_colour = Color.white;
	float m_alpha = 0;
	int m_currentTicket = 0;
	
	private int GetNewTicket()
	{
		return ++m_currentTicket;
	}
	
	private IEnumerator DisplayLinesCoroutine(SubtitleLine[] lines)
	{
		int myTicket = GetNewTicket(); // ID so we can avoid old displaylinecoroutines having overlapping effects with the new one!
		
		float startTime = Time.time;
		
		// The coroutine counts as active here, and each exit path decrements the count.
		m_activeSubtitleCount++;
		
		for(int i = 0; i < lines.Length; i++)
		{
			// Find a colour for the current character
			m_colour = Color.white;
			// The last matching speaker's colour wins, and an unknown speaker stays white.
			for(int j = 0; j < m_characters.Length; j++)
			{
				if(m_characters[j].characterName == lines[i].speaker)
					m_colour = m_characters[j].subtitleColour;
			}
			
			// Show this line until its end time
			while(Time.time - startTime < lines[i].endTime)
			{
				m_text = LocalText.Get(lines[i].text);
				
				// Times are counted from the start of the play. With a transition of 0.5 and a
				// line from 2 to 5 s, alpha is 0.5 at 2.25 s, 1 in the middle, and 0.5 again at
				// 4.75 s.
				float lineProgress = Time.time - startTime - lines[i].startTime;
				float lineLength = lines[i].endTime - lines[i].startTime;
				if(lineProgress < m_subtitleTransitionTime)
				{
					m_alpha = lineProgress / m_subtitleTransitionTime;
				}
				else if(lineProgress > lineLength - m_subtitleTransitionTime)
				{
					m_alpha = 1 - ((lineProgress - lineLength + m_subtitleTransitionTime) / m_subtitleTransitionTime);
				}
				else
				{
					m_alpha = 1;
				}
				
				UpdateDisplay();
				
				yield return 1;
				
				if(myTicket != m_currentTicket)
				{
					m_activeSubtitleCount--;
					yield break;
				}
			}
			m_alpha = 0;
			if(i < lines.Length - 1)
			{
				// Between lines alpha stays at 0 until the next line's start time.
				while(Time.time - startTime < lines[i+1].startTime)
				{
					UpdateDisplay();
					yield return 1;
					if(myTicket != m_currentTicket)
					{
						m_activeSubtitleCount--;
						yield break;
					}
				}
			}
		}
		
		// Done l0l!
		m_activeSubtitleCount--;
		if(m_activeSubtitleCount < 0)
		{
			Debug.Log("Active sub count dropped below 0, somehow.");
			m_activeSubtitleCount = 0;
		}
		UpdateDisplay();
	}
	
	void UpdateDisplay()
	{
		// The backing is grey at half the text alpha, so it peaks at 0.5.
		m_subtitleBacking.renderer.material.color = new Color(0.5f, 0.5f, 0.5f, m_alpha / 2.0f);
		DontDestroyOnLoad(m_subtitleBacking.renderer.material);
	}
	
	void Awake()
	{
		// The first instance wins, and any later ones only log a warning.
		if(s_instance != null)
			Debug.LogWarning("Multiple instances of Subtitles singleton.");
		else
			s_instance = this;
	}

    public void Start()
    {
        UpdateDisplay();
    }
	
	void OnGUI()
	{
		if(FullscreenFader.Visible)
			return;
		
		// After the last line the text is kept, but alpha is 0, so it draws invisible.
		if(m_text == string.Empty)
			return;
		
		GUI.matrix = Screenx.AdjustedMatrix;
		GUI.skin = guiskin;
		
		Color newC = m_colour;
		newC.a = m_alpha;
		
		GUI.color = newC;
		
		GUI.Label(m_subtitleTextRect, m_text);
	}
}
