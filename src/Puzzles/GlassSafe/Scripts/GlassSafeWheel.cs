/*
 * Drives a six-position safe wheel that counts as correct only at orientation 0. Each wheel starts
 * at a random wrong orientation. A press while the MetaState is 1 animates a 60-degree turn under
 * a skippable lockout. The turn then snaps to the exact angle and asks the owning puzzle to check
 * completion.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(MetaState))]
public class GlassSafeWheel : MonoBehaviour, IMetaStateControlled
{
	private int m_orientation;
	public float m_rotateTime = 0.25f;
	protected MetaState m_controller;
	
	public GlassSafePuzzle Owner { get; set; }
	
	public bool Correct
	{
		get
		{
			return m_orientation == 0;
		}
	}
	
	public MetaState Controller
	{
		get
		{
			// In the editor outside play mode, or while unset, the controller is looked up again
			// from the transform.
			if (Application.isEditor && !Application.isPlaying || !m_controller)
			{
				m_controller = MetaState.FindController(this.transform);
			}
			return m_controller;
		}
		set
		{
			m_controller = value;
		}
	}
	
	public void OnMetaStateChange()
	{
		Owner.CheckActive();
	}
	
	public void SyncToMetaState()
	{
	}

	private void Start()
	{
		// The integer Range excludes its maximum, so the start is 1 to 5 and never already solved.
		m_orientation = UnityEngine.Random.Range(1, 6);
		UpdateOrientation();
	}

	private void OnInputDown()
	{
		if (GetComponent<MetaState>().State == 1)
		{
			StartCoroutine(RotateOne());
		}
	}
	
	private IEnumerator RotateOne()
	{
		SkippableLockout.Add();
		Owner.PlaySound();
		// Per-frame steps can overshoot or undershoot 60 degrees. UpdateOrientation afterwards
		// snaps to the exact angle.
		for (float j = 0f; j < m_rotateTime; j += Time.deltaTime)
		{
			transform.Rotate(new Vector3(0.0f, 0.0f, 60.0f * Time.deltaTime / m_rotateTime));
			yield return 1;
		}
		// Orientation 5 wraps to 0.
		m_orientation = (m_orientation + 1) % 6;
		UpdateOrientation();
		SkippableLockout.Subtract();
		Owner.CheckCompletion();
	}
	
	private void UpdateOrientation()
	{
		Vector3 euler = transform.eulerAngles;
		euler.z = m_orientation * 60;
		transform.eulerAngles = euler;
	}
}
