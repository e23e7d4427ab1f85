/*
 * Turns a dial through NumPositions evenly spaced yaw angles, one step per press, and animates
 * each turn. The start position comes from PositionVar if one is set, and is random otherwise.
 * Each press writes the new position back and starts Move, which tweens the yaw and then asks
 * ComboLock3DPuzzle.CheckComplete whether every dial is solved. m_bMoving ignores presses until
 * the tween ends.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Combo Lock 3D/Dial")]
public class ComboLock3DDial : MonoBehaviour 
{
	public int GoalPosition;
	public int NumPositions;
	public AudioClip MoveDialSound;
	public float DialMoveTime;
	public StateInt PositionVar;
	
	private int 	m_nPosition;
	private bool 	m_bMoving;
	
	public bool IsComplete
	{
		get { return (m_nPosition == GoalPosition); }
	}
	
	void Start() 
	{
		m_nPosition = (PositionVar == null) ? Random.Range(0, NumPositions) : PositionVar.Value;
		transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, CurrentRotation(), transform.localEulerAngles.z);
		m_bMoving = false;
	}
	
	public void OnInputDown()
	{ 
		if (!m_bMoving) 
		{
			// Wraps past the last stop: with 8 positions, position 7 goes to 0.
			m_nPosition = (m_nPosition + 1) % NumPositions;
			if (PositionVar != null) 
			{
				PositionVar.Value = m_nPosition;
			}
			StartCoroutine(Move());
		}
	}
	
	private float CurrentRotation() 
	{
		// With 8 positions, position 3 gives 45 * 3 = 135 degrees of yaw.
		return (360.0f / (float)NumPositions) * m_nPosition;
	}
	
	private IEnumerator Move() 
	{
		m_bMoving = true;
		if (MoveDialSound != null) 
		{
			AudioManager.PlaySFX(MoveDialSound);
		}
		Vector3 l_vRotation = transform.localEulerAngles;
		float l_fStartRotation = l_vRotation.y;
		float l_fGoalRotation = CurrentRotation();
		
		float t = 0.0f;
		while (t < DialMoveTime) 
		{
			// LerpAngle takes the short way round, so going from 315 to 0 turns 45 degrees forward
			// instead of 315 back.
			l_vRotation.y = Mathf.LerpAngle(l_fStartRotation, l_fGoalRotation, t / DialMoveTime);
			transform.localEulerAngles = l_vRotation;
			yield return 1;
			t += Time.deltaTime;
		}
		// The loop exits before t reaches DialMoveTime, so the goal angle is set exactly here.
		l_vRotation.y = l_fGoalRotation;
		transform.localEulerAngles = l_vRotation;
		
		ComboLock3DPuzzle.CheckComplete();
		m_bMoving = false;
		yield break;
	}
}
