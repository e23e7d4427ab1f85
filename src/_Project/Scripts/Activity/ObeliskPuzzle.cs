using UnityEngine;
using System.Collections;

/// <summary>
/// The puzzle that requires the player to manipulate four obelisks so that their faces match up, revealing the
/// way to go uphill.
/// </summary>
[AddComponentMenu("Activity/Obelisk/Puzzle")]
public class ObeliskPuzzle : Puzzle
{
	public ObeliskRing[]		Rings;
	public int					GoalPosition;
	
	bool						m_bEnabled;				// Indicates whether the puzzle can be manipulated
	
	static ObeliskPuzzle		s_CInstance;			// The singleton instance
	
	void Awake()
	{
		if (s_CInstance == null)
			s_CInstance = this;
		else
			Debug.LogError("More than one instance of ObeliskPuzzle");
		m_bEnabled = true;
	}
	
	/// <summary>
	/// Check if the puzzle has been solved. If so, fire off a coroutine.
	/// </summary>
	/// <returns>Whether or not the puzzle was solved.</returns>
	public static bool CheckCompleted()
	{
		if (!s_CInstance.m_bEnabled) return false;
		foreach(ObeliskRing CRing in s_CInstance.Rings)
		{
			// A ring that is still moving counts as unsolved even at the goal, so completion waits
			// until every ring has settled.
			if (CRing.Moving || CRing.Position != s_CInstance.GoalPosition) return false;
		}
		
		// Stop listening to puzzle pieces and trigger next puzzle
		s_CInstance.m_bEnabled = false;
		s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
		// Puts the scuffed ziggurat (and the steps up) into place.
		s_CInstance.GetComponent<Animation>().Play();
		
		return true;
	}
	
	public override void Skip()
	{
		StartCoroutine(OnSkip());
	}
	
	IEnumerator OnSkip()
	{
		SkippableLockout.Add();
		// Each frame, rings that are off the goal and at rest are moved again. The loop ends only
		// when CheckCompleted clears m_bEnabled.
		while (m_bEnabled)
		{
			foreach(ObeliskRing CRing in Rings)
			{
				if (CRing.Position != GoalPosition && !CRing.Moving)
					StartCoroutine(CRing.Move());
			}
			yield return 1;
		}
		SkippableLockout.Subtract();
	}

	public static bool Enabled { get { return s_CInstance.m_bEnabled; } }
}
