using UnityEngine;

/// <summary>
/// Controls for the video player- attach to control button or some such
/// </summary>
public class VideoPlayerControl : MonoBehaviour
{
	public enum ControlFunction
	{
		Play,	// Starts the video
		Stop,	// Stops the video
		Next,	// Changes the selection to the next video in the list
		Prev	// Changes the selection to the preivous video in the list
	}

	public ControlFunction Function;
	public AudioClip PressSFX;				/// The sound to play when pressed
	
	// When pressed
	public void OnInputDown()
	{
		// Play the animation
		animation.Play();
		AudioManager.PlaySFX(PressSFX);
			
		// Select the function we should do
		switch(Function)
		{
			
			case ControlFunction.Play:
				VideoPlayer.Play();
				break;
			
			case ControlFunction.Stop:
				VideoPlayer.Stop();
				break;
				
			
			case ControlFunction.Next:
				VideoPlayer.Next();
				break;
				 
			case ControlFunction.Prev:
				VideoPlayer.Prev();
				break;
		}
	}
};
