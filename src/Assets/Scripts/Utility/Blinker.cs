/*
 * Flips this object's Sprite between an on and an off frame at randomized intervals. Start picks a
 * random state and a partial first interval, and Update toggles the state whenever the scheduled
 * time passes.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
	public SpriteUV OnSprite;
	public SpriteUV OffSprite;
	public float AverageOnTime;
	public float AverageOffTime;
	public float TimeRandomness;

	bool m_bOn;
	float m_fNextEventTime;
	

	void Start()
	{
		// Picks the starting state with probability proportional to its average time, e.g. on 3 s
		// and off 1 s starts on 75% of the time.
		m_bOn = ( Random.Range( 0f, AverageOnTime + AverageOffTime ) < AverageOnTime );
		m_fNextEventTime = Time.time + Random.Range( 0f, ( m_bOn ? AverageOnTime : AverageOffTime ) );
		SetSprite();
	}
	
	void Update()
	{
		if( Time.time > m_fNextEventTime )
		{
			m_bOn = !m_bOn;
			// Later intervals are the full average for the new state, plus or minus up to
			// TimeRandomness, e.g. on 2 s ± 0.5 gives 1.5 to 2.5 s.
			m_fNextEventTime = Time.time + ( m_bOn ? AverageOnTime : AverageOffTime ) + Random.Range( -TimeRandomness, TimeRandomness );
			SetSprite();
		}
	}

	void SetSprite()
	{
		GetComponent<Sprite>().SetSpriteUV( m_bOn ? OnSprite : OffSprite );
	}
}
