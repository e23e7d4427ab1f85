/*
 * Holds a voice clip with its timed subtitle lines; SubtitledAudio compares a line list field by
 * field and reports the total play length.
 */
using UnityEngine;

[System.Serializable]
public class SubtitleLine
{
	public string speaker;
	public float startTime;
	public float endTime;
	public string text;
}

public class SubtitledAudio : ScriptableObject
{
	public string tag;
	public AudioClip audioClip;
	public SubtitleLine[] lines;
	
	/// <summary>
	/// debugging!
	/// </summary>
	/// <returns>
	/// A <see cref="System.Boolean"/>
	/// </returns>
	public bool HasIdenticalLineList(SubtitleLine[] o)
	{
		// Order matters, since lines match only at the same index; a null list on either side
		// gives false.
		if(lines == null || o == null)
			return false;
		
		if(lines.Length == o.Length)
		{
			for(int i = 0; i < lines.Length; i++)
			{
				if(lines[i].speaker != o[i].speaker || lines[i].startTime != o[i].startTime || lines[i].endTime != o[i].endTime || lines[i].text != o[i].text)
				{
					return false;
				}
			}
			
			return true;
		}
		else
			return false;
	}

    /*
     * Duration of this audio+subtitle combo
    */
    public float Duration()
    {
        // Takes the later of clip end and last subtitle end, e.g. a 3.2 s clip whose last line
        // ends at 4.0 gives 4.0.
        if (audioClip != null)
            return Mathf.Max(audioClip.length, lines.Length > 0 ? lines[lines.Length - 1].endTime : 0f);
        else
            return lines[lines.Length - 1].endTime;
    }
}
