/*
 * Makes child limbs trail the body's swing. Each frame, the body's z rotation is stored with a
 * timestamp in a 30-slot ring buffer. Every LadygridLimb is then turned to the angle the body had
 * SwingDelay seconds earlier. Awake must create the buffer before the first Update writes to it.
 */
using UnityEngine;

public class LadygridBase : MonoBehaviour 
{	
	private class RotationDatum
	{
		public float Rotation;
		public float Timestamp;
	}

	private class RotationRingBuffer
	{
		private static readonly int BUFFER_LENGTH = 30;

		private RotationDatum[] m_sData;
		private int m_nCurrentIndex;
		
		public RotationRingBuffer()
		{
			m_sData = new RotationDatum[BUFFER_LENGTH];
			
			for ( int i = 0; i < BUFFER_LENGTH; ++i )
			{
				m_sData[ i ] = new RotationDatum();
			}
			
			m_nCurrentIndex = 0;
		}
		
		public void AddRotation( float a_fRotation )
		{
			m_sData[ m_nCurrentIndex ].Rotation = a_fRotation;
			m_sData[ m_nCurrentIndex ].Timestamp = Time.time;
			
			// After this step the index points at the oldest slot, which is the next one to be
			// overwritten.
			m_nCurrentIndex = ( m_nCurrentIndex + 1 ) % BUFFER_LENGTH;
		}

		// APPROXIMATE - Interpolates between nearest two stored data points
		public float GetRotationFor( float a_fTime )
		{
			// The search starts at the newest entry and walks backward until it finds an entry
			// stamped at or before a_fTime. The walk is bounded by the buffer length.
			int index = ( m_nCurrentIndex + BUFFER_LENGTH - 1 ) % BUFFER_LENGTH;

			RotationDatum lastDatum;
			RotationDatum currentDatum = m_sData[ index ];
			int i = 0;
			do
			{
				lastDatum = currentDatum;
				
				index = ( index + BUFFER_LENGTH - 1 ) % BUFFER_LENGTH;
				currentDatum = m_sData[ index ];
			}
			while ( currentDatum.Timestamp > a_fTime && ++i < BUFFER_LENGTH );
			
			// A SwingDelay of 0 gives a fraction of 1 and returns the newest angle. LerpAngle
			// takes the short way across 360, so going from 350 to 10 passes through 0.
			return Mathf.LerpAngle( 
				currentDatum.Rotation, 
				lastDatum.Rotation, 
				( a_fTime - currentDatum.Timestamp ) / ( lastDatum.Timestamp - currentDatum.Timestamp ) );
		}
		
		
	}

	private RotationRingBuffer m_CRotationData;

	// Use this for initialization
	void Awake() 
	{
		m_CRotationData = new RotationRingBuffer();
	}
	
	// Update is called once per frame
	void Update() 
	{	
		m_CRotationData.AddRotation( transform.eulerAngles.z );
		
		foreach ( LadygridLimb limb in GetComponentsInChildren< LadygridLimb >() )
		{
			limb.RotateTo( m_CRotationData.GetRotationFor( Time.time - limb.SwingDelay ) );
		}
	}
}
