using UnityEngine;
using System;
using System.Collections;

public class WavelengthPuzzle : Puzzle
{
	// Sound played when the player presses a button
    public AudioClip ButtonSound;
	
	// Wave controlled by the player
	public WavelengthWave PlayerWave;
	// Waves the player is trying to match
	public WavelengthWave[] GoalWaves;
	
	// State variable holding player's progress
	public StateInt ProgressVar;
	
	// Particle effect played when transitioning waves
	public ParticleEmitter TransitionParticles;
	// Time it takes for this transition effect to play
	public float TransitionTime;
	
	// Sound played when it progresses to the next goal
    public AudioClip ProgressSound;
	
	// Whether the player can currently push buttons
	public static bool Enabled { get; private set; }
    
    protected static WavelengthPuzzle s_CInstance;
    
    void Awake()
    {
        // Check for multiple intsances
        if (s_CInstance != null)
            Debug.LogWarning("Instance of WavelengthPuzzle already exists");
        else
            s_CInstance = this;
    }
	
	protected override void Start()
	{
		base.Start();
		
		// Player is enabled
		Enabled = true;
		
		SetCurrentGoal();
	}
	
	// Called to tell the puzzle that a control button was pressed
	public static void ControlPressed(WavelengthControl a_CControl)
	{
        // Do not proceed if there are no instances of a WavelengthPuzzle
        if (s_CInstance == null)
        {
            Debug.LogError("No instance of WavelengthPuzzle exists");
            return;
        }
        
		// Ignore the button if it was pressed while controls are disabled
		if (!Enabled)
			return;
			
		// Disable player while waves are adjusting
		Enabled = false;

		// Play button and wave pressed sound
		if (s_CInstance.ButtonSound != null)
			AudioManager.PlaySFX(s_CInstance.ButtonSound);
		if (a_CControl.AppliedSound != null)
			AudioManager.PlaySFX(a_CControl.AppliedSound);
		
		// Adjust player wave according to control
		switch (a_CControl.Type)
		{
		case WavelengthControl.WavelengthControlType.Frequency:
			s_CInstance.PlayerWave.AdjustFrequency(a_CControl.Amount);
			break;
		case WavelengthControl.WavelengthControlType.Amplitude:
			s_CInstance.PlayerWave.AdjustAmplitude(a_CControl.Amount);
			break;
		case WavelengthControl.WavelengthControlType.Phase:
			s_CInstance.PlayerWave.AdjustPhase(a_CControl.Amount);
			break;
		}
		
		s_CInstance.StartCoroutine(s_CInstance.DelayCheckComplete(s_CInstance.PlayerWave.TransitionTime));
	}
	
	// Waits until the waves have finished warping to see
	// if the player's wave is equal to the goal
	IEnumerator DelayCheckComplete(float a_fDelay)
	{
		// Wait for the wave to adjust
		yield return new WaitForSeconds(a_fDelay);
		
		// Check if the player is equal to the goal
		if (AboutEqual(PlayerWave.Frequency, GoalWaves[ProgressVar.Value].Frequency) && 
			AboutEqual(PlayerWave.Amplitude, GoalWaves[ProgressVar.Value].Amplitude) && 
			AboutEqual(PlayerWave.Phase,     GoalWaves[ProgressVar.Value].Phase))
		{
			// Play progress sound
			if (ProgressSound != null)
				AudioManager.PlaySFX(ProgressSound);
			
			// Make transition particles emit
			TransitionParticles.emit = true;
			
			// Update progress
			ProgressVar.Value++;
			
			yield return new WaitForSeconds(TransitionTime);
			
			// Check if this was the last wave
			if (ProgressVar.Value >= GoalWaves.Length)
            {
                // Complete the puzzle at the end of the transition
                StartCoroutine(OnCompleted());
			}
			else
			{
				// Update goals
				SetCurrentGoal();
				
				// Stop transition effects
				TransitionParticles.emit = false;
				
				// Re-enable the player
				Enabled = true;
			}
		}
		else
			// Re-enable the player
			Enabled = true;
	}
	
	// Returns whether two floating point numbers are about equal
	bool AboutEqual(float a, float b)
	{
		return Mathf.Abs(a - b) < 0.01f;
	}
	
	// Moves all but the current puzzle goal wave away
	void SetCurrentGoal()
	{
		for (int l_nI = 0; l_nI < GoalWaves.Length; l_nI++)
		{
			GoalWaves[l_nI].transform.position = new Vector3 (GoalWaves[l_nI].transform.position.x, GoalWaves[l_nI].transform.position.y, 
			                                                  l_nI == ProgressVar.Value ? transform.position.z - 5f : transform.position.z + 5f);
		}
	}
	
    public override void Skip()
    {
        StartCoroutine(PlaySkip());
    }
    
    IEnumerator PlaySkip()
    {
        // Make the transition particles emit while transitioning
        TransitionParticles.emit = true;

        ProgressVar.Value = GoalWaves.Length;

        yield return new WaitForSeconds(TransitionTime);

        base.Skip();    
    }
}
