/*
 * Moves Source to Destination over MoveTime seconds, easing x/y position, x/y scale and z rotation
 * with SmoothStep while bowing the path sideways by DipFactor. An optional sound plays, and an
 * optional effect rides along as a child of Source until the end. Skip itself returns null;
 * skipping shows up through m_skipping, which ends the loop and snaps Source to Destination.
 */
using UnityEngine;
using System.Collections;

public class HOTriggerAction : Action
{
	public override string ActionName { get { return "Hidden Object Trigger"; } }
	
	
	public Transform Source;
	public Transform Destination;
	public GameObject EffectPrefab;
	public float MoveTime;
	public float DestroyDelay;
	public float DipFactor;
	public AudioClip TriggerSound;
	
	protected override IEnumerator _StartAction(ActionProcessor processor)
	{
		if(TriggerSound != null)
		{
			AudioManager.PlaySFX(TriggerSound);
		}
		GameObject effectInstance = null;
		if(EffectPrefab != null)
		{
			// The prefab's own position and rotation act as an offset relative to Source.
			effectInstance = Instantiate(EffectPrefab, Source.position + EffectPrefab.transform.position, 
				Source.rotation * EffectPrefab.transform.rotation) as GameObject;
			effectInstance.transform.parent = Source;
		}
		
		Vector3 startPosition = Source.position;
		Vector2 startScale = new Vector2(Source.localScale.x, Source.localScale.y);
		float startRotation = Source.eulerAngles.z;
		Vector3 lastPosition = Source.position;
		float t = 0;
		while(t < MoveTime && m_skipping == false)
		{
			Vector3 newPosition = new Vector3(
				Mathf.SmoothStep(startPosition.x, Destination.position.x, t / MoveTime),
				Mathf.SmoothStep(startPosition.y, Destination.position.y, t / MoveTime),
				Source.position.z
			);
			
			Source.localScale = new Vector3(
				Mathf.SmoothStep(startScale.x, Destination.localScale.x, t / MoveTime),
				Mathf.SmoothStep(startScale.y, Destination.localScale.y, t / MoveTime),
				Source.localScale.z
			);
			
			Source.eulerAngles = new Vector3(Source.eulerAngles.x, Source.eulerAngles.y, 
				Mathf.SmoothStep(startRotation, Destination.eulerAngles.z, t / MoveTime));
			
			Vector3 diff = newPosition - lastPosition;
			// right is perpendicular to this frame's step along the eased path; on the first frame
			// diff is zero, so its normalized vector is zero and no dip applies.
			Vector3 right = new Vector3(diff.y, -diff.x, diff.z);
			// The dip is distance from start times distance to end over the total distance, so it
			// is zero at both ends and largest midway: with a 4-unit move and DipFactor 0.5 it
			// peaks at 2*2/4*0.5 = 0.5 units.
			Source.position = newPosition + (newPosition - startPosition).magnitude
				* (newPosition - Destination.position).magnitude
				/ (Destination.position - startPosition).magnitude * DipFactor * right.normalized;
			
			lastPosition = newPosition;

			yield return 1;
			t += Time.deltaTime;
		}
		if(m_skipping)
		{
			Source.position = Destination.position;
			Source.localScale = new Vector3(Destination.localScale.x, Destination.localScale.y, Source.localScale.z);
			Source.eulerAngles = new Vector3(Source.eulerAngles.x, Source.eulerAngles.y, Destination.eulerAngles.z);
		}
		else
		{
		  yield return new WaitForSeconds(DestroyDelay);
		}
		if(effectInstance != null)
		{
			DestroyImmediate(effectInstance);
		}
	}
	
	public override Coroutine Skip(ActionProcessor processor)
	{ return null; }
}
