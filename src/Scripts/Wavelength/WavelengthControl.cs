using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Sprite))]
public class WavelengthControl : MonoBehaviour
{
	// Type of control this button performs
	public enum WavelengthControlType
	{
		Frequency,
		Amplitude,
		Phase
	}
	
	// Sound played when this button is pressed
    public AudioClip AppliedSound;
	
	// Amount to apply control
	public float Amount;
	
	// Which control to modify
	public WavelengthControlType Type;
	
	// Time it takes for a control to be pushed
	public float PushTime;
	// Time for the control to come back out after being pressed
	public float ReturnDelay;
	 
	// Reference to the sprite
	Sprite m_CSprite;
	SpriteUV m_CUpSpriteUV;
	
	void Awake() 
	{
		// Get references
		m_CSprite = GetComponent<Sprite>();
		m_CUpSpriteUV = m_CSprite.m_spriteUV;
	}
	
	// Called when the input manager signals that this object was pressed down
	public void OnInputDown()
	{
		if (WavelengthPuzzle.Enabled)
		{
			WavelengthPuzzle.ControlPressed(this);
			
			StartCoroutine(PlayPressed());
		}
	}
	
	IEnumerator PlayPressed()
	{
		// Push down and back up
		yield return m_CSprite.FadeToSpriteUV(null, PushTime);
		yield return new WaitForSeconds(ReturnDelay);
		yield return m_CSprite.FadeToSpriteUV(m_CUpSpriteUV, PushTime);
	}
}
