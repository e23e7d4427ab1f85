using UnityEngine;
using System;
using System.Collections;

public class WaterLevelPuzzle : Puzzle
{
    public WaterLevelTube[] Tubes; // Array of all tubes in this puzzle
	
	// Sound played when a tube is adjusted
	public AudioClip WaterSound;
    
    // Speed at which a tube adjusts in units per second
    public float TimePerLevel;
    
    protected static WaterLevelPuzzle s_CInstance;

    void Awake ()
    {
        // Check for multiple instances
        if (s_CInstance != null)
            Debug.LogWarning("An instance of WaterLevelPuzzle already exists");
        else
            s_CInstance = this;
    }
	
	// Called to see if the goal level is reached for all tubes
	// If it is, then the game is completed
	void CheckComplete()
	{
		// Check if all tubes are not complete
		for (int l_nI = 0; l_nI < Tubes.Length; l_nI++)
			if (!Tubes[l_nI].Complete) 
				return;

		StartCoroutine(OnCompleted());
	}
	
	// Adjusts each tube by its corresponding adjustment amount
	public static IEnumerator AdjustTubes(int[] a_nAdjustments)
	{
        // Check for a valid instance
        if (s_CInstance == null)
        {
            Debug.LogError("No instance of WaterLevelPuzzle exists");
            yield break;
        }
        
        // Play level change sound
		if (s_CInstance.WaterSound != null)
			AudioManager.PlaySFX(s_CInstance.WaterSound);
		
		for (int l_nI = 0; l_nI < a_nAdjustments.Length && l_nI < s_CInstance.Tubes.Length; l_nI++)
            s_CInstance.StartCoroutine(s_CInstance.Tubes[l_nI].AdjustLevel(a_nAdjustments[l_nI], s_CInstance.TimePerLevel));
        
        // Wait for all tubes to stop moving before continuing
        while (IsMoving)
            yield return 0;
        
        // Check if new adjustments completed the puzzle
        s_CInstance.CheckComplete();
	}
    
    // Returns whether any tubes are currently moving
    public static bool IsMoving
    {
        get
        {
            foreach (WaterLevelTube l_CTube in s_CInstance.Tubes)
                if (l_CTube.IsMoving)
                    return true;
            return false;
        }
    }
    
    public override void Skip()
    {
        // Adjust tubes to the correct position
        int[] l_anAdjustments = new int[s_CInstance.Tubes.Length];
        for (int l_nI = 0; l_nI < s_CInstance.Tubes.Length; l_nI++)
            l_anAdjustments[l_nI] = s_CInstance.Tubes[l_nI].GoalLevel - s_CInstance.Tubes[l_nI].CurrentLevel;
        StartCoroutine(AdjustTubes(l_anAdjustments));
    }
}
