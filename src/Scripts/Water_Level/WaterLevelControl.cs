using UnityEngine;

public class WaterLevelControl : MonoBehaviour
{
    public int[] LevelAdjustments;

    public AudioClip UseEffect;
    
    Animation m_CAnimation;
	
	// Sets reference to the animation component
	void Awake()
	{
		m_CAnimation = GetComponent<Animation>();
	}
	
	// Called when the input manager signals that this object was pressed down
	public void OnInputDown()
	{
        if (WaterLevelPuzzle.IsMoving)
            return;
        
        if (m_CAnimation != null)
			m_CAnimation.Play();
        
        if (UseEffect != null)
            AudioManager.PlaySFX(UseEffect);
		
		StartCoroutine(WaterLevelPuzzle.AdjustTubes(LevelAdjustments));
	}
}
