/*
 * Moves a lens horizontally with a pointer drag and turns drag speed into sound. OnInputDown
 * records the starting x, each OnInputDrag shifts Offset by the pointer movement since the last
 * event, and OnInputUp ends the drag. SetVolume eases the attached AudioSource's pitch and volume
 * toward a target, and Update keeps lowering them while no drag is held or the mover is inactive.
 */
using UnityEngine;

public class DragMover : LensMover
{
   bool	m_bMouseDown  ;
   float	m_fLastX      ;
   AudioSource 	m_CSound;
   private RespectGameSFXVolume m_CVolume;
   
   
	public void OnInputDown(Vector2 a_vPoint)
	{
      m_fLastX			= a_vPoint.x;
      m_bMouseDown	= true;
	}
   
	public void OnInputDrag(Vector2 a_vPoint)
	{
      if (Active)
      {
      	// Offset falls as the pointer moves right and is halved and divided by x scale, e.g. a
      	// 20-unit drag at scale 2 lowers it by 5.
      	Offset			-= (a_vPoint.x - m_fLastX) / transform.localScale.x * 0.5f;
      // Ten units of pointer movement per event gives a target of 1.0.
      SetVolume(Mathf.Abs(a_vPoint.x - m_fLastX) / 10.0f);
      }
      // Recorded even while inactive, so later drags measure from the current pointer position
      // rather than jumping.
      m_fLastX			= a_vPoint.x;
   }

   public void OnInputUp() 
	{
      m_bMouseDown	= false;
   }

   protected override void Update () 
   {
      base.Update();
      if (!m_bMouseDown || !Active)
      {
         SetVolume(0.0f);
      }
   }
   
   
   private void SetVolume(float a_fValue)
	{
		if (m_CSound != null)
		{
         float fDeltaT = Time.deltaTime;
         // Pitch moves at most deltaTime per call, e.g. pitch 0.5, target 1.0, deltaTime 0.02
         // gives 0.52.
         if ( m_CSound.pitch > a_fValue + fDeltaT ) a_fValue = m_CSound.pitch - fDeltaT;
         else if ( m_CSound.pitch < a_fValue - fDeltaT ) a_fValue = m_CSound.pitch + fDeltaT;
         m_CSound.pitch = a_fValue;
			if (m_CVolume != null)
			   m_CVolume.m_volumeMultiplier = a_fValue;
			else if (m_CSound != null)
				m_CSound.volume = a_fValue;
		}
	}   
   
	protected override void Start()
   {
   	base.Start();
   	m_CSound = GetComponent<AudioSource>();
   	m_CVolume = GetComponent<RespectGameSFXVolume>();
   	if (m_CSound != null)
   	{
   		// Starts lowering pitch from its current value, and Update continues the ramp until a drag
   		// raises it.
   		SetVolume(0.0f);
   		m_CSound.Play();
   	}
   }	
}
