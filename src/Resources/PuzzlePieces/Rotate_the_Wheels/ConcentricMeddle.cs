/*
 * Models one wheel with m_numStates evenly spaced angles: a click advances this wheel and each
 * linked wheel by one step, Update eases the rotation toward the current step, and the owning
 * puzzle checks for completion after every click.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Concentric Meddle/Puzzle Piece")]
public class ConcentricMeddle : MonoBehaviour
{
	public int m_numStates = 8;
	public int m_startState = 0;
	public int m_goalState = 0;
	public ConcentricMeddle[] m_meddlesWith;
	public float m_rotationSpeed = 360.0f;
	public AudioClip m_rotateSFX;
	
	public ConcentricMeddlePuzzle Owner { get; set; }
	public int State { get; set; }
	public int GoalState { get { return m_goalState; } }
	/// <summary>
	/// Steps past the goal, wrapped into the state range; with 8 states, State 5 and goal 3 give 2.
	/// </summary>
	public int GoalOffset { get { return Mathfx.Repeat(State - GoalState, m_numStates); } }
	
	public Coroutine SmoothStepToGoal()
		{
			return StartCoroutine(SmoothStepToGoalCoroutine());
		}
	
	protected void Start()
	{
		State = m_startState;
		transform.localRotation = Quaternion.Euler(0, 0, (State * 360f / m_numStates));
	}

	protected void Update()
	{
		// Turning is capped at m_rotationSpeed degrees per second, so the wheel catches up over
		// several frames instead of snapping.
		transform.localRotation = Quaternion.RotateTowards(transform.localRotation, Quaternion.Euler(0,0,(State * 360f / m_numStates)), Time.deltaTime * m_rotationSpeed);
		
		if (GetComponent<MetaState>().State == 2) {
			Layer.SetLayerRecursive(gameObject, Layer.IgnoreRaycast);
		}
	}
		
	protected void OnInputDown()
	{
		// Clicks are ignored unless the MetaState is in state 1.
		if (GetComponent<MetaState>().State != 1)
		{ return; }
			
		State = Mathfx.Repeat(State + 1, m_numStates);

		if (m_rotateSFX != null)
		{ AudioManager.PlaySFX(m_rotateSFX); }

		for (int i = 0; i < m_meddlesWith.Length; i++)
		{
			// Add 1, wrap numStates-1 back around to 0
			// Gives us 0->1, 1->2, ..., numStates-1->0
			ConcentricMeddle m = m_meddlesWith[i];
			m.State = Mathfx.Repeat(m.State + 1, m_numStates);
		}
		
		// Owner is assigned in the puzzle's Awake, so this wheel must be listed in that puzzle's
		// m_meddles.
		Owner.CheckCompleted();
	}
	
	protected IEnumerator SmoothStepToGoalCoroutine()
	{
		Quaternion startRotation = transform.localRotation;
		Quaternion endRotation = Quaternion.Euler(0, 0, GoalState * 360f / m_numStates);
		// The duration keeps Update's degrees-per-second speed; a zero angle skips the loop and
		// snaps straight to the goal.
		float duration = Quaternion.Angle(startRotation, endRotation) / m_rotationSpeed;
		if (duration != 0f)
		{
			for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / duration)
			{
			transform.localRotation = Quaternion.Slerp(startRotation, endRotation, Mathf.SmoothStep(0.0f, 1.0f, t));
			yield return 0;
			}
		}
		transform.localRotation = endRotation;
		// Setting State to the goal makes Update keep holding the wheel there afterwards.
		State = GoalState;
	}
}
