/*
 * A zoomed-in glass safe puzzle that owns its wheels: Awake sets each wheel's Owner to this. The
 * puzzle is active only when every wheel's MetaState is 1 and its own is ZoomedIn. CheckCompletion
 * starts completion once every wheel reports Correct.
 */
using UnityEngine;
using System;

public class GlassSafePuzzle : Puzzle, IMetaStateControlled
{
	public GlassSafeWheel[] m_wheels;
	public AudioClip m_rotateSound;
	protected MetaState m_controller;

	public override bool CanBeActive
	{
		get
		{
			return base.CanBeActive && Array.TrueForAll(m_wheels, w => w.GetComponent<MetaState>().State == 1) &&
				GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}
	
	public void CheckActive()
	{
		Active = CanBeActive;
	}
	
	public MetaState Controller
	{
		get
		{
			// In the editor outside play mode the controller is looked up on every read; otherwise
			// only when none is cached.
			if (Application.isEditor && !Application.isPlaying || !m_controller)
			{
				m_controller = MetaState.FindController(this.transform);
			}
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}
	
	public void OnMetaStateChange()
	{
		CheckActive();
	}
	
	public void SyncToMetaState()
	{
	}

	protected void Awake()
	{
		for (int i = 0; i < m_wheels.Length; ++i)
		{
			m_wheels[i].Owner = this;
		}
	}
	
	protected void OnZoomupBeganOpening()
	{
		CheckActive();
	}
	
	public void CheckCompletion()
	{
		for (int i = 0; i < m_wheels.Length; ++i)
		{
			if (!m_wheels[i].Correct)
			{
				return;
			}
		}
		StartCoroutine(OnCompleted());
	}
	
	public void PlaySound()
	{
		AudioManager.PlaySFX(m_rotateSound, true);
	}
}
