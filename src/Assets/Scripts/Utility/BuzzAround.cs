/*
 * Moves this object along a wandering path in the XY plane around CentrePoint. Each frame it steps
 * Speed units along its heading, faces that heading, and lets the turn rate drift at random. Once
 * it strays beyond OuterRadius, it ramps its turn toward the side the centre lies on until the
 * centre crosses to its other side, then resumes wandering.
 */
using UnityEngine;

public class BuzzAround : MonoBehaviour
{
	private enum Correction
	{
		None,
		Left,
		Right
	}

	public Transform CentrePoint;
	public float OuterRadius;
	public float MaxTurn;
	public float TurnChange;
	public float Speed;
	
	private float m_fCurrentDirection;
	private float m_fCurrentTurn;
	private Correction m_eCorrection;

	void Awake()
	{
		m_fCurrentDirection = Random.Range( 0f, 360f );
		m_fCurrentTurn = 0f;
		m_eCorrection = Correction.None;
	}
	
	void Update()
	{
		Vector3 l_vSpeed;
		Vector3 l_vOldPosition = transform.position;

		// Heading is in degrees clockwise from +Y: 0 gives (0,1,0) and 90 gives (1,0,0).
		l_vSpeed = new Vector3( Mathf.Sin( m_fCurrentDirection * Mathf.Deg2Rad ), Mathf.Cos( m_fCurrentDirection * Mathf.Deg2Rad ), 0f );
		
		transform.position += l_vSpeed * Speed;
		transform.localEulerAngles = new Vector3( 0, 0, -m_fCurrentDirection );
		
		m_fCurrentDirection += m_fCurrentTurn;
		// True when the centre lies to the left of this frame's movement, judged by the sign of
		// the cross product's Z.
		bool l_bLeft = ( Vector3.Cross( transform.position - l_vOldPosition,

		                                  CentrePoint.position - l_vOldPosition ).z > 0f );

		// While correcting, the turn ramps by TurnChange each frame toward the centre's side;
		// lowering the turn rate turns left, raising it turns right.
		if( m_eCorrection == Correction.Left ) 
		{
			m_fCurrentTurn -= TurnChange;
			if( !l_bLeft ) 
			{
				m_eCorrection = Correction.None;
			}
		} 
		else if( m_eCorrection == Correction.Right ) 
		{
			m_fCurrentTurn += TurnChange;
			if( l_bLeft )
			{
				m_eCorrection = Correction.None;
			}
		} 
		else 
		{
			// Free wandering: the turn rate drifts randomly, and leaving OuterRadius starts a
			// correction toward the centre's side.
			m_fCurrentTurn += Random.Range( -TurnChange, TurnChange );
			float l_fDistance = Vector3.Distance( transform.position, CentrePoint.position );
			
			if( l_fDistance > OuterRadius )
			{
				m_eCorrection = ( l_bLeft ? Correction.Left : Correction.Right );
			}
		}	
		
		// Clamps the turn rate to ±MaxTurn degrees per frame, which also caps how far a correction
		// can ramp.
		if( m_fCurrentTurn < -MaxTurn )
		{
			m_fCurrentTurn = -MaxTurn;
		}
		else if( m_fCurrentTurn > MaxTurn )
		{
			m_fCurrentTurn = MaxTurn;
		}
	}
}
