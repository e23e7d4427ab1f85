/*
 * A tile whose orientation is an index from 0 to 3 counting quarter turns, correct only at 0.
 * Start scrambles it and sets the matching z angle. An input press turns it and every tile in
 * m_alsoRotate a quarter turn. Each finished turn asks Owner to check the puzzle.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Activity/Tile Rotate/Tile Rotate Tile")]
public class TileRotateTile : MonoBehaviour
{
    [SerializeField]
    protected TileRotateTile[] m_alsoRotate;
    private bool m_animating;

	protected int m_direction;

	public float m_rotateTime = 0.2f;

    public TileRotatePuzzle Owner
    {
        get;
        set;
    }

    public virtual bool Correct
    {
        get
        {
            return m_direction == 0;
        }
        set
        {
            if (value)
            {
                m_direction = 0;
            }
            else
            {
                // Integer Random.Range excludes its upper bound, so this gives 1, 2 or 3 and never
                // the correct 0.
                m_direction = Random.Range(1, 4);
                this.transform.eulerAngles = new Vector3(0, 0, m_direction * 90);
            }
        }
    }

	protected virtual void Start()
	{
        Correct = false;
	}

	private void OnInputDown()
	{
		if (!m_animating)
		{
			StartCoroutine(Rotate());
			for (int i = 0; i < m_alsoRotate.Length; i++)
			{
				StartCoroutine(m_alsoRotate[i].Rotate());
			}
		}
	}

	private IEnumerator Rotate()
	{
		m_animating = true;
		Owner.MakeSound();
		float initialRot = transform.eulerAngles.z;
		// The index advances before the animation; from 3 it wraps to 0, the correct state.
		m_direction = (m_direction + 1) % 4;
		for (float i = 0f; i < m_rotateTime; i +=  Time.deltaTime)
		{
			// SmoothStep eases the 0..90 degree sweep in and out over m_rotateTime.
			float rot = Mathf.Lerp(0f, 90f, Mathf.SmoothStep(0f, 1f, i / m_rotateTime));
			transform.eulerAngles = new Vector3(0f, 0f, initialRot + rot);
			yield return 1;
		}
		// Snaps to index × 90 so the final angle is exact, for example 180 degrees for index 2.
		transform.eulerAngles = new Vector3(0, 0, m_direction * 90);

        if (Owner == null)
        {
            Debug.LogError("TileRotateTile " + name + " doesn't know where its owner TileRotatePuzzle is.");
        }
        else
        {
            Owner.CheckComplete();
        }
        m_animating = false;
    }
}
