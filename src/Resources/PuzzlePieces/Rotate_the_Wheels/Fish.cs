/*
 * Swims a fish in straight lines across BoundingBox in alternating bursts of paddling and gliding.
 * It turns around after leaving the box, and reacts to taps. Awake hides an already caught or
 * finished fish at CatchPosition. Otherwise it randomises direction, tilt, start point and phase.
 * Update works in two modes. Outside the box it waits out a turn, flips direction and re-enters
 * from the other edge. Inside, speed grows by m_fCurrentForce per second while paddling, capped at
 * MaxSpeed, and falls by Damping while gliding. The phase switches when m_fNextActionTime passes.
 * A tap either runs Catch, which tweens the fish to CatchPosition and sets CaughtVar, or startles
 * it into a strong dash.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fish : MonoBehaviour
{
	public Rect		 		BoundingBox;
	public float	 		AverageDashForce;
	public float	 		DashForceRandomness;
	public float	 		AverageDashTime;
	public float	 		DashTimeRandomness;
	public float	 		AverageDashDelay;
	public float	 		DashDelayRandomness;
	public float	 		MaxSpeed;
	public float	 		Damping;
	public float	 		MaxAngle;
	public float	 		AverageTurnTime;
	public float	 		TurnTimeRandomness;
	
	public Animation		PaddleAnim;
	
	public AudioClip		CatchSound;
	public Transform		CatchPosition;
	public float			CatchTime;
	
	/// <summary>
	/// True means facing and travelling toward +x.
	/// </summary>
	private bool 			m_bDirection;
	private bool			m_bTurning;
	private bool			m_bPaddling;
	/// <summary>
	/// The absolute Time.time at which the current paddle, glide or turn ends.
	/// </summary>
	private float			m_fNextActionTime;
	private float			m_fCurrentForce;
	private float			m_fCurrentSpeed;
	private Vector3			m_vCurrentDirection;
	
	public StateBool		CaughtVar;
	public StateBool		SeekingVar;

	public PromptableLauncher CompleteChecker;
	public float			AnimationSpeed;	
	public StateBool 		FinishedVar;
	
	private void Awake() 
	{
		if ((CaughtVar != null && CaughtVar.Value) || (FinishedVar != null && FinishedVar.Value))
		{
			transform.position = CatchPosition.position;
			gameObject.SetActive(false);
		}
		else
		{
			foreach (AnimationState l_state in PaddleAnim)
			{
				l_state.speed = AnimationSpeed;
			}
			m_bDirection = Random.value > 0.5f;
			if (!m_bDirection)
			{ transform.Rotate(0.0f, 180.0f, 0.0f); }
			SetAngleAndPosition(Random.Range(BoundingBox.xMin, BoundingBox.xMax));
			m_bTurning = false;
			m_bPaddling = Random.value > 0.5f;
			m_fCurrentSpeed = Random.Range(0.0f, MaxSpeed);
			m_fCurrentForce = AverageDashForce + Random.Range(-DashForceRandomness, DashForceRandomness);
			// The first phase starts part way through its full length, so the fish don't all
			// switch phase together.
			m_fNextActionTime = Time.time + Random.Range(0.0f, (m_bPaddling ? AverageDashTime : AverageDashDelay));
		}
	}
	
	/// <summary>
	/// Picks a tilt within plus or minus MaxAngle and places the fish at a_fXPos. Its height is
	/// chosen so that the straight path to the far x edge stays inside the box. Example: facing
	/// right at 30 degrees from x 0 to xMax 10 gives direction (0.866, 0.5), path length 11.55 and
	/// rise 5.77, so the fish starts no higher than yMax - 5.77.
	/// </summary>
	private void SetAngleAndPosition(float a_fXPos)
	{
		float l_fAngle = Random.Range(-MaxAngle, MaxAngle);
		transform.eulerAngles = new Vector3(0.0f, (m_bDirection ? 0.0f : 180.0f), (m_bDirection ? l_fAngle : -l_fAngle));
		// Adding 180 turns a left-facing tilt into a direction vector that points toward -x.
		if (!m_bDirection)
		{ l_fAngle += 180.0f; }
		m_vCurrentDirection = new Vector2(Mathf.Cos(l_fAngle * Mathf.Deg2Rad), Mathf.Sin(l_fAngle * Mathf.Deg2Rad));
		float l_fXDist = (m_bDirection ? BoundingBox.xMax : BoundingBox.xMin) - a_fXPos;
		float l_fLength = l_fXDist / m_vCurrentDirection.x;
		float l_fYDist = l_fLength * m_vCurrentDirection.y;
		// Angles in [0, 180) climb, so the top bound is lowered. Otherwise the rise is negative
		// and raises the bottom bound instead.
		bool l_bCheckTop = (l_fAngle >= 0.0f) && (l_fAngle < 180.0f);
		float l_fPosTop = BoundingBox.yMax - (l_bCheckTop ? l_fYDist : 0.0f);
		float l_fPosBot = BoundingBox.yMin - (l_bCheckTop ? 0.0f : l_fYDist);
		transform.position = new Vector3(a_fXPos, Random.Range(l_fPosBot, l_fPosTop), transform.position.z);
	}
	
	private void Update()
	{
		// Rect.Contains tests only x and y here.
		if (!BoundingBox.Contains(transform.position))
		{
			if ((FinishedVar != null) && FinishedVar.Value)
			{
				gameObject.SetActive(false);
			}
			else
			{
				if (m_bTurning)
				{
					if (Time.time > m_fNextActionTime)
					{
						m_bTurning = false;
						// Rect.Contains excludes xMax, so a left-facing fish starts 1 unit inside
						// it.
						SetAngleAndPosition(m_bDirection ? BoundingBox.xMin : (BoundingBox.xMax - 1.0f));
						m_bPaddling = true;
						PaddleAnim.Play();
						m_fNextActionTime = Time.time + AverageDashTime + Random.Range(-DashTimeRandomness, DashTimeRandomness);
						m_fCurrentForce = AverageDashForce + Random.Range(-DashForceRandomness, DashForceRandomness);
						// Re-entry begins from rest with a fresh dash.
						m_fCurrentSpeed = 0.0f;
					}
				}
				else
				{
					// On the first frame outside, direction flips at once, so the later placement
					// uses the opposite edge.
					m_bTurning = true;
					m_bDirection = !m_bDirection;
					m_fNextActionTime = Time.time + AverageTurnTime + Random.Range(-TurnTimeRandomness, TurnTimeRandomness);
				}
			}
		}
		else
		{
			if (m_bPaddling)
			{
				m_fCurrentSpeed += m_fCurrentForce * Time.deltaTime;
				if (m_fCurrentSpeed > MaxSpeed)
				{
					m_fCurrentSpeed = MaxSpeed;
				}
				if (Time.time > m_fNextActionTime)
				{
					m_bPaddling = false;
					m_fNextActionTime = Time.time + AverageDashDelay + Random.Range(-DashDelayRandomness, DashDelayRandomness);
				}
			}
			else
			{
				m_fCurrentSpeed -= Damping * Time.deltaTime;
				if (m_fCurrentSpeed < 0.0f)
				{
					m_fCurrentSpeed = 0.0f;
				}
				if (Time.time > m_fNextActionTime)
				{
					PaddleAnim.Play();
					m_bPaddling = true;
					m_fNextActionTime = Time.time + AverageDashTime + Random.Range(-DashTimeRandomness, DashTimeRandomness);
					m_fCurrentForce = AverageDashForce + Random.Range(-DashForceRandomness, DashForceRandomness);
				}
			}
			// Travel follows the fixed direction, whose z is 0, so depth never changes here.
			transform.position += m_vCurrentDirection * m_fCurrentSpeed * Time.deltaTime;
		}		
	}
	
	public void OnInputDown()
	{
		// The fish is caught only if CaughtVar exists and SeekingVar is absent or true. Otherwise
		// it is startled.
		if ((CaughtVar != null) && ((SeekingVar == null) || SeekingVar.Value))
		{
			StartCoroutine(Catch());
		}
		else
		{
			PaddleAnim.Play();
			m_bPaddling = true;
			// The startle uses the longest dash time and three times the strongest force.
			m_fNextActionTime = Time.time + AverageDashTime + DashTimeRandomness;
			m_fCurrentForce = 3.0f * (AverageDashForce + DashForceRandomness);
		}
	}
	
	private IEnumerator Catch()
	{
		if (CatchSound != null)
		{
			AudioManager.PlaySFX(CatchSound);
		}
		Vector2 l_vStart = new Vector3(transform.position.x, transform.position.y);
		for (float t = 0.0f; t < CatchTime; t += Time.deltaTime)
		{
			// SmoothStep eases x and y in and out, while z jumps straight to the catch depth.
			transform.position = new Vector3(Mathf.SmoothStep(l_vStart.x, CatchPosition.position.x, t / CatchTime),
											Mathf.SmoothStep(l_vStart.y, CatchPosition.position.y, t / CatchTime),
											CatchPosition.position.z);
			yield return 1;
		}
		CaughtVar.Value = true;
		gameObject.SetActive(false);
		if (CompleteChecker != null)
		{
			// Prompt is called only when CompleteChecker has a ReadyActionQueue.
			if (CompleteChecker.ReadyActionQueue != null)
			{
				yield return CompleteChecker.Prompt();
			}
		}
	}
}
