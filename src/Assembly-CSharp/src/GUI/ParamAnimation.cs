/*
 * Scrubs the attached animation to a clamped 0–1 fraction of its clip length by playing, setting
 * time, sampling, then stopping.
 */
using UnityEngine;

public class ParamAnimation : MonoBehaviour
{
	private float m_position = 0;
	
	public float Position
	{
		get { return m_position; }
		set
		{
			m_position = Mathf.Clamp01(value);
			
			this.animation.Play();
			this.animation[this.animation.clip.name].time = Mathf.Clamp01(this.m_position) * this.animation.clip.length;
			this.animation.Sample();
			this.animation.Stop();
		}
	}
}
