/*
 * A clickable bell that, while the puzzle is enabled and its optional flag is unset or true, plays
 * its sound, animation and particles, then reports itself to the puzzle.
 */
using UnityEngine;

public class BellSequenceBell : MonoBehaviour 
{
	public SpriteAnimation RingAnim;
	public AudioClip RingSound;
	public StateBool ActiveVar;
	
	public ParticleEmitter Particles;
	
	public void OnInputDown() 
	{
		if(BellSequencePuzzle.Enabled)
		{
			if(ActiveVar == null || ActiveVar.Value == true)
			{
				RingBell();
				
				BellSequencePuzzle.RingBell(this);
			}
		}
	}
	
	public void RingBell()
	{
		if (RingSound != null)
		{
			AudioManager.PlaySFX( RingSound );
		}
		
		RingAnim.Play();
		Particles.emit = true;
	}
}
