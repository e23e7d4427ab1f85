/*
 * Lets a piece be picked up and dropped onto a tower. A press lifts it to a carried depth. Release
 * plays a sound and tries the tower nearest its position, then falls back to its current tower.
 * MoveTo relies on HanoiTower.AddPiece to pick the slot, then updates both towers and snaps to the
 * anchor.
 */
using UnityEngine;

public class HanoiPiece : MonoBehaviour
{
	// global constants
	public const float m_carriedZ = -1200.0f;

	// public stuff for scripting
	public int m_type;
	public int m_ordering;
	public AudioClip m_placementSFX, m_pickupSFX;

	// current state
	public HanoiTower m_currentTower;
	public int m_currentSlot = 0;
	protected float m_oldZ;

	public HanoiPuzzle ParentPuzzle { get; set; }

	// working
	public bool MoveTo(HanoiTower tower)
	{
		if(tower.AddPiece(this))
		{
			// Clearing the old slot before writing the new one keeps a move within the same tower
			// from leaving two entries.
			m_currentTower.RemovePiece(this);
			m_currentTower = tower;
			m_currentTower.m_contents[m_currentSlot] = this;
			transform.position = m_currentTower.m_anchorPoints[m_currentSlot].transform.position;
			ParentPuzzle.CheckCompleted();
			return true;
		}
		else
		{
			// On failure the piece snaps back to its previous anchor, and m_currentSlot is
			// unchanged.
			transform.position = m_currentTower.m_anchorPoints[m_currentSlot].transform.position;
			return false;
		}
	}

	// callbacks
	protected void Start()
	{
		m_oldZ = transform.position.z;
	}

	protected void OnInputDown(Vector2 position)
	{
		if (ParentPuzzle.CanBeActive)
		{
			AudioManager.PlaySFX(m_pickupSFX);
			m_oldZ = transform.position.z;
			transform.position = new Vector3(transform.position.x, transform.position.y, m_carriedZ);
		}
	}

	protected void OnDragEnded()
	{
		if (ParentPuzzle.CanBeActive)
		{
			AudioManager.PlaySFX(m_placementSFX);
			if (!MoveTo(ParentPuzzle.ClosestTower(transform.position)))
			{
				// If the fallback's nearest slot is occupied, MoveTo's failure branch still snaps
				// the piece home.
				MoveTo(m_currentTower);
			}
		}
	}
}
