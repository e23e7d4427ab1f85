/*
 * Plays m_clip once, then switches the Animation to the looping m_loopClip, with optional
 * crossfades on the way in and out. If the GameObject was inactive it is switched on just for the
 * run and back off afterwards. Skip jumps straight to the loop clip and flags the running
 * coroutine to stop waiting. Both skip hooks route to Skip, so every skip path gives the same
 * result.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("")]
public class PlayAnimOverLoopAction : Action
{
	public override string ActionName { get { return "Play Animation Over Loop"; } }
	
	public Animation m_animation;
	public AnimationClip m_clip;
	public AnimationClip m_loopClip;
	public bool m_crossfadeIn;
	public bool m_crossfadeOut;
	public float m_playForTime;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		bool rootWasInactive = false;
		
		if(!m_animation.gameObject.activeInHierarchy)
		{
			rootWasInactive = true;
			m_animation.gameObject.SetActive(true);
		}
		
		m_animation.clip = m_clip;
		if(m_crossfadeIn)
		{
			m_animation.CrossFade(m_clip.name);
		}
		else
		{
			m_animation.Play();
		}

		// A zero m_playForTime means the full clip length is used, so with a 2 s clip the loop
		// starts after 2 s. A value of 1.5 switches after 1.5 s even if the clip is still playing.
		float endTime = Time.time + (m_playForTime == 0 ? m_clip.length : m_playForTime);
		while(Time.time < endTime && !m_skipping)
		{
			yield return 1;
		}
		// When skipped, Skip has already started the loop clip, so it is not started a second time
		// here.
		if(m_skipping)
		{
			m_skipping = false;
		}
		else
		{

			m_animation.clip = m_loopClip;
			if(m_crossfadeOut)
			{
				m_animation.CrossFade(m_loopClip.name);
			}
			else
			{
				m_animation.Play();
			}
		}
		
		// Runs right after the loop starts, so an object that began inactive is hidden again,
		// along with its loop.
		if(rootWasInactive)
		{
			m_animation.gameObject.SetActive(false);
		}
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{
		m_skipping = true;
		// Guards against restarting or re-crossfading a loop that is already playing, for example
		// when a skip comes after the action ended normally.
		if(!m_animation.IsPlaying(m_loopClip.name))
		{
			m_animation.clip = m_loopClip;
			if(m_crossfadeOut)
			{
				m_animation.CrossFade(m_loopClip.name);
			}
			else
			{
				m_animation.Play();
			}
		}
		return null;
	}
	
	public override void SkipWhilePlaying(ActionProcessor processor)
	{
		Skip(processor);
	}
	
	public override void SkipPostPlay(ActionProcessor processor)
	{
		Skip(processor);
	}
}
