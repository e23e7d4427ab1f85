/*
 * Flies this object from its position to Target along a sideways arc, then stops its own particle
 * emission, fires the optional ContactEffect, and destroys itself five seconds later. Start
 * launches FlyToTarget, which reads Target once, so Target has to be set before that first frame.
 */
using System.Collections;
using UnityEngine;

[RequireComponent( typeof( ParticleEmitter ) )]
public class Comet : MonoBehaviour
{
	public ParticleEmitter ContactEffect;
	public float AttractionRate = 1000f;
	public float IntermediateRange = 200f;

	public Vector3 Target { get; set; }

	void Start()
	{
		StartCoroutine( FlyToTarget() );
	}

	IEnumerator FlyToTarget()
	{
		Vector3 l_vStart = transform.position;
		Vector3 l_vEnd = Target;
		Vector3 l_vIntermediate = new Vector3( Random.Range( -IntermediateRange, IntermediateRange ),
		                                      Random.Range( -IntermediateRange, IntermediateRange ),
		                                      0 );
		float l_fDistance = ( l_vStart - l_vEnd ).magnitude;
		// Flight time is distance over AttractionRate, e.g. 500 units at 1000 gives 0.5 s; a zero
		// distance skips the flight.
		float l_fDuration = l_fDistance / AttractionRate;
		float l_fTime = 0f;
		
		while( l_fTime < l_fDuration )
		{
			float l_fNormalizedTime = l_fTime / l_fDuration;
			// The start takes the target's Z, so the whole flight stays in the target's depth
			// plane.
			l_vStart.z = l_vEnd.z;
			// The sideways offset is weighted by 1 - (2t - 1)², which is 0 at both ends and 1 at t
			// = 0.5, so the arc bulges by up to l_vIntermediate midway.
			transform.position = Vector3.Lerp( l_vStart, l_vEnd, l_fNormalizedTime ) +
				l_vIntermediate * ( 1f - Mathf.Pow( l_fNormalizedTime * 2f - 1f, 2f ) );
			
			yield return 1;
			l_fTime += Time.deltaTime;
		}

		particleEmitter.emit = false;

		if( ContactEffect != null )
		{
			ContactEffect.Emit();
		}
		Destroy( gameObject, 5f );
	}
}
