/*
 * Steers the inherited lens Offset while input is held, moving it each frame by the held X
 * coordinate times SpeedFactor, and eases the attached sound toward a level set by that
 * coordinate. Releasing the input, or the lens going inactive, eases the sound back to zero.
 */
using UnityEngine;

public class HoldMover : LensMover
{
   public float	SpeedFactor    ;
   
   bool	m_bInputDown   ;
   float	m_fPointX        ;
   AudioSource 	m_CSound;
   RespectGameSFXVolume m_CVolume;
   
	public void OnInputDown(Vector2 a_vPoint)
	{
      // A second press without a release ends the first hold before the new one starts.
      if (m_bInputDown) OnInputUp();
      m_bInputDown		= true;
      m_fPointX			= a_vPoint.x;
	}

	public void OnInputDrag(Vector2 a_vPoint)
	{
      m_fPointX			= a_vPoint.x;
	}
   
   public void OnInputUp() 
	{
      m_bInputDown		= false;
	}

   protected override void Update () 
   {
      base.Update();
      if (m_bInputDown && Active)
         {
         Offset  += m_fPointX * Time.deltaTime * SpeedFactor;
         if (m_CSound!=null)
        	{
	         // The target level is |X|/512, so X = 256 aims at 0.5.
	         SetVolume(Mathf.Abs(m_fPointX/512));
     		}
         }  
      else
      {
         SetVolume(0.0f);
      }
   }   
   
	private void SetVolume(float a_fValue)
	{
		if (m_CSound != null)
		{
         // Pitch moves by at most deltaTime per call, so pitch 0, target 0.5 and deltaTime 0.02
         // give 0.02. The same value then goes to the volume multiplier, or to the volume.
         float fDeltaT = Time.deltaTime;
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
   		SetVolume(0.0f);
   		m_CSound.Play();
   	}
   }	
	
	
}
