using UnityEngine;
using System.Collections;

/// <summary>
/// One tube whose water height is a whole-number level between MinLevel and MaxLevel.
/// </summary>
public class WaterLevelTube : MonoBehaviour
{
	// Correct level for this tube to reach
	public int GoalLevel;
	// Level this tube is currently at
    public int CurrentLevel { get; private set; }
	// Whether this tube is currently moving
    public bool IsMoving { get; private set; }
	
	// Level to move to when initializing the tube
	public int StartLevel;
	
	// Minimum allowed level
	public int MinLevel;
	// Maximum allowed level
	public int MaxLevel;
	
	// Sprite showing when the tube is at its goal level
	public Sprite GoalLight;
    // Particle system which is emitted when the tube is at its goal level
    public ParticleSystem GoalParticles;

	// Water transform to adjust the level of
	public Transform Water;
	
	// Level to adjust the water depth by
	public float LevelOffset;
	
	Vector3 m_vStartWaterPos; // Starting water position
    SpriteUV m_CGoalSpriteUV; // SpriteUV of the light
	
	void Start()
	{
		// Set to initial level
		CurrentLevel = StartLevel;
        m_CGoalSpriteUV = GoalLight.m_spriteUV;
		GoalLight.SetSpriteUV(null);
	
		m_vStartWaterPos = Water.position;
		// Water height is the start y plus level times LevelOffset. For example, level 2 with an
		// offset of 0.5 sits 1 unit above the start.
		Water.position = new Vector3 (m_vStartWaterPos.x, m_vStartWaterPos.y + CurrentLevel * LevelOffset, m_vStartWaterPos.z);
	}
	
	// Changes the level of this tube by an increment over a certain amount of time
	public IEnumerator AdjustLevel(int a_nDelta, float a_fTimePerLevel)
	{
		IsMoving = true;
		
		int l_nBeforeLevel = CurrentLevel;
		float l_fBeforeOffset = m_vStartWaterPos.y + CurrentLevel * LevelOffset;
		
		// The requested delta is clamped. For example, level 4 with MaxLevel 5 and a delta of +3
		// ends at 5.
		CurrentLevel += a_nDelta;
		if (CurrentLevel < MinLevel)
			CurrentLevel = MinLevel;
		if (CurrentLevel > MaxLevel)
			CurrentLevel = MaxLevel;
		
		float l_fAfterOffset = m_vStartWaterPos.y + CurrentLevel * LevelOffset;
		// Duration counts only the levels actually moved, so in the example above it is one
		// level's time. A clamp that leaves the level unchanged skips the animation.
		float l_fTotalTime = a_fTimePerLevel * Mathf.Abs(l_nBeforeLevel - CurrentLevel);

		// Adjust water depth over time
		for (float l_fTime = 0f; l_fTime < l_fTotalTime; l_fTime += Time.deltaTime)
		{
			// Heights come from the stored start y, not the current water position.
			Water.position = new Vector3 (Water.position.x, Mathf.Lerp(l_fBeforeOffset, l_fAfterOffset, l_fTime / l_fTotalTime), Water.position.z);
			yield return 0;
		}
		Water.position = new Vector3 (Water.position.x, l_fAfterOffset, Water.position.z);

        // The goal light and particles update only after the movement finishes.
        GoalLight.SetSpriteUV(CurrentLevel == GoalLevel ? m_CGoalSpriteUV : null);
		GoalParticles.enableEmission = CurrentLevel == GoalLevel;
		
		IsMoving = false;
	}
	
	// Returns whether this tube is at its goal level
	public bool Complete { get {
		return CurrentLevel == GoalLevel;
	} }
}
