using UnityEngine;
using System.Collections;

/// <summary>
/// A component of the Obelisks puzzle, the ring is a section of the Obelisk that the player can move independently
/// from the rest. It has a certain number of sides (configurable), and only one possible arrangment will get the
/// obelisk solved.
/// </summary>
[AddComponentMenu("Activity/Obelisk/Ring")]
public class ObeliskRing : MonoBehaviour
{
	public int					Sides = 4;
	public float				MoveTime = 0.5f;
	public AudioClip			MoveSound;
	
	int							m_nPosition;			// The current facet being displayed to the front
	bool						m_bMoving;				// Indicates whether the obelisk is in motion
	float						m_fOldRotation;			// Used for calculating how much to move the ring

	void Awake()
	{
		m_nPosition = Random.Range(0, Sides);
		SetAngle(GetAngle(m_nPosition));
		m_bMoving = false;
	}
	
	/// <summary>
	/// Gets the transform rotation for a given ring position.
	/// </summary>
	/// <returns>The relative angle.</returns>
	/// <param name="a_nPosition">The ring position.</param>
	float GetAngle(int a_nPosition)
	{
		return a_nPosition * (360f / Sides);
	}
	
	/// <summary>
	/// Sets the local transform so that the ring is oriented correctly. Since the zigurat animation may
	/// move the rings around a bit, SetAngle instead calculates the difference between the passed parameter
	/// and the stored m_fOldRotation variable.
	/// </summary>
	/// <param name="a_fAngle">The angle to orient the ring to.</param>
	void SetAngle(float a_fAngle)
	{
		transform.Rotate(Vector3.up * (a_fAngle - m_fOldRotation));
		m_fOldRotation = a_fAngle;
	}
	
	/// <summary>
	/// If the obelisk puzzle is interactable and the ring is not moving, then move the ring clockwise by a quarter turn.
	/// </summary>
	public void OnInputDown()
	{
		if (ObeliskPuzzle.Enabled && !m_bMoving)
			StartCoroutine(Move());
	}
	
	/// <summary>
	/// Moves the ring clockwise by a quarter turn.
	/// </summary>
	/// <returns>Coroutine implementation.</returns>
	public IEnumerator Move()
	{
		m_bMoving = true;
		if (MoveSound != null)
		{
			AudioManager.PlaySFX(MoveSound);
		}
		float StartAngle = GetAngle(m_nPosition);
		m_nPosition++;
		float EndAngle = GetAngle(m_nPosition);
		
		for (float t = 0; t < MoveTime; t += Time.deltaTime)
		{
			SetAngle(Mathf.SmoothStep(StartAngle, EndAngle, t / MoveTime));
			yield return 1;
		}
		m_nPosition %= Sides;
		SetAngle(EndAngle);
		m_bMoving = false;
		ObeliskPuzzle.CheckCompleted();
	}

	public int Position { get { return m_nPosition; } }
	public bool Moving { get { return m_bMoving; } }
}
