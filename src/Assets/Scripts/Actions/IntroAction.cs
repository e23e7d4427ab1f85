/*
 * Enables m_3dCamera, plays its animation, waits for the clip's full length, then disables the
 * camera again. Both skip paths only turn the camera off, so a skipped intro never leaves it
 * rendering.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class IntroAction : Action
{
	public override string ActionName
	{ get { return "Play 3d Intro"; } }
	
	public Camera m_3dCamera;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		m_3dCamera.enabled = true;
		m_3dCamera.animation.Play();
		// Waits for the default clip's length, not for the animation to stop, so it assumes Play()
		// started that same clip.
		yield return new WaitForSeconds(m_3dCamera.animation.clip.length);
		m_3dCamera.enabled = false;
	}
	
	public override void SkipPostPlay(ActionProcessor processor)
	{
		m_3dCamera.enabled = false;
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		Debug.Log("Skipping intro");
		m_3dCamera.enabled = false;
		return null;
	}
}
