/*
 * Gathers child TileRotateTile components at Start, gives each this puzzle as Owner, and starts
 * OnCompleted once when every tile reports Correct. The puzzle can be active only on the active
 * layer while zoomed in. Each switch to active runs a completion check at once.
 */
using UnityEngine;

[AddComponentMenu("Activity/Tile Rotate/Puzzle")]
public class TileRotatePuzzle : Puzzle
{
	public AudioClip m_rotationSound;

    protected TileRotateTile[] m_tiles;

	protected bool m_completing;

    public override bool CanBeActive 
    {
        get
        {
            return Layer.IsActiveLayer(gameObject) && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }

    protected override void Start()
    {
        base.Start();
        m_tiles = GetComponentsInChildren<TileRotateTile>();
        for (int i = 0; i < m_tiles.Length; i++)
        {
            m_tiles[i].Owner = this;
        }
    }

    protected void OnZoomupBeganOpening()
    {
        Active = true;
    }

    public void CheckComplete()
    {
        for (int i = 0; i < m_tiles.Length; i++)
        {
            if (!m_tiles[i].Correct)
            {
                return;
            }
        }
        if (!m_completing)
        {
			m_completing = true;
            StartCoroutine(OnCompleted());
        }
    }

	public void MakeSound()
	{
		AudioManager.PlaySFX(m_rotationSound);	
	}

	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
			{
				Active = true;
				// Catches the case where all tiles are already correct, without waiting for a
				// rotation.
				CheckComplete();
			}
		}
		else
		{
			Active = false;
		}
		base.Update();
	}
}
