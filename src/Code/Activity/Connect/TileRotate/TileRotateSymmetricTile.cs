/*
 * A tile for which both even directions count as correct; it starts at a random quarter turn.
 */
using UnityEngine;

[AddComponentMenu("Activity/Tile Rotate/Symmetric Tile")]
public class TileRotateSymmetricTile : TileRotateTile
{
    protected override void Start()
    {
		m_direction = Random.Range(0, 4);
		transform.eulerAngles = new Vector3(0, 0, m_direction * 90);
    }

    public override bool Correct
    {
        get
        {
            return m_direction % 2 == 0;
        }
        set
        {
            // Random.Range(0, 2) gives 0 or 1, so true yields direction 0 or 2 and false yields 1
            // or 3.
            m_direction = Random.Range(0, 2) * 2 + (value ? 0 : 1);
            transform.eulerAngles = new Vector3(0, 0, m_direction * 90);
        }
    }
}
