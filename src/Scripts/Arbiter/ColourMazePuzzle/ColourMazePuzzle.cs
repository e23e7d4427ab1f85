using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Driver for the colour maze puzzle.
/// </summary>
public class ColourMazePuzzle : Puzzle
{
	/// <summary>
	/// First singleton instance.  Only one of these puzzles can be visible
	/// and active at a time.
	/// </summary>
	protected static ColourMazePuzzle s_CInstance;

	/// <summary>
	/// row number of the starting tile.
	/// </summary>
	public int StartRow;
	
	/// <summary>
	/// column number of the starting tile.
	/// </summary>
	public int StartColumn;
	
	/// <summary>
	/// row number of the goal tile.
	/// </summary>
	public int GoalRow;
	
	/// <summary>
	/// column number of the goal tile.
	/// </summary>
	public int GoalColumn;
	
	/// <summary>
	/// The transform located in the lower-left corner of the tile board.
	/// </summary>
	public Transform FirstTile;
	
	/// <summary>
	/// Horizontal tile offset.  Used for building the board representation.
	/// </summary>
	public float HorizontalOffset;
	
	/// <summary>
	/// Vertical tile offset.
	/// </summary>
	public float VerticalOffset;
	
	/// <summary>
	/// Particle emitter on top of the selected tile.
	/// </summary>
	public ParticleEmitter SelectedEmitter;
	
	/// <summary>
	/// The colour of the next tile that needs to be selected to extend the
	/// beam.  Cycles 0,1,2,0,1,...
	/// </summary>
	public int NextColour;
	
	/// <summary>
	/// Sound played when the player selects a lit tile.
	/// </summary>
	public AudioClip SelectedSound;
	
	/// <summary>
	/// Prefabs of tiles used to construct the board.
	/// </summary>
	public ColourMazeTile[] ColourMazeTilePrefabs;
	
	/// <summary>
	/// Array used as a board representation.
	/// </summary>
	public IntArray[] Board;

	/// <summary>
	/// List of currently-lit tiles.
	/// </summary>
	private List<ColourMazeTile> m_CPath;
	
	/// <summary>
	/// Establishes myself as the singleton instance.
	/// </summary>
    private void Awake()
    {
		// Only the first instance registers. Later instances log a warning, and the static
		// SelectedTile never acts on them.
		if (s_CInstance != null) {
			Debug.LogWarning("An instance of ColourMazePuzzle already exists");
		} else {
			s_CInstance = this;
		}
	}

	/// <summary>
	/// Constructs the board.
	/// </summary>
    protected override void Start()
    {
		// StartRow and StartColumn must name a tile on the board, because CurrentTile reads the
		// last entry of this path.
		m_CPath = new List<ColourMazeTile>();
		for (int row = 0; row < Board.Length; row++) {
			for (int column = 0; column < Board[row].Values.Length; column++) {
				// Each board value is an index into ColourMazeTilePrefabs and must be in range.
				ColourMazeTile prefab = ColourMazeTilePrefabs[Board[row].Values[column]];
				ColourMazeTile tile;
				// Columns step along x and rows along y, with row 0, column 0 at FirstTile.
				tile = Instantiate(prefab, new Vector3(FirstTile.position.x + HorizontalOffset * column, FirstTile.position.y + VerticalOffset * row, FirstTile.position.z), Quaternion.identity) as ColourMazeTile;
				tile.transform.parent = this.transform;
                tile.gameObject.layer = this.gameObject.layer;
                // Only direct children are moved to this layer.
                foreach( Transform child in tile.transform ) {
                    child.gameObject.layer = this.gameObject.layer;
                }

				tile.Row = row;
				tile.Column = column;
				if (row == StartRow && column == StartColumn) {
					m_CPath.Add(tile);
					SelectedEmitter.transform.position = new Vector3(tile.transform.position.x, tile.transform.position.y, SelectedEmitter.transform.position.z);
				}
			}
		}
	}
	
	/// <summary>
	/// Accesses the last colour tile in our path list.
	/// </summary>
	private static ColourMazeTile CurrentTile {
		get {
			return s_CInstance.m_CPath[s_CInstance.m_CPath.Count - 1];
		}
	}
	
	/// <summary>
	/// Called when a tile is selected by the player.
	/// </summary>
	/// <param name="a_CSelected">The tile that was selected.</param>
	public static void SelectedTile(ColourMazeTile a_CSelected)
	{
		if (s_CInstance == null) {
			Debug.LogError("No instance of ColourMazePuzzle exists");
			return;
		}
		// If the selected tile is unlit, and is the correct colour, and is immediately adjacent to the last lit tile, we have a new lit tile.
		if (!a_CSelected.Lit && (int)a_CSelected.TileColour == s_CInstance.NextColour && Mathf.Abs(a_CSelected.Row - CurrentTile.Row) + Mathf.Abs(a_CSelected.Column - CurrentTile.Column) == 1) {
			a_CSelected.Lit = true;
			if (a_CSelected.Row == s_CInstance.GoalRow && a_CSelected.Column == s_CInstance.GoalColumn) {
				s_CInstance.StartCoroutine(s_CInstance.OnCompleted());
			}
			s_CInstance.m_CPath.Add(a_CSelected);
			// The colour cycles through the enum's values: with three colours, 2 goes to 0. This
			// assumes the enum values run 0..n-1.
			s_CInstance.NextColour = (s_CInstance.NextColour + 1) % Enum.GetValues(typeof(ColourMazeTile.ColourMazeTileColour)).Length;
		// Otherwise, if the tile is already lit, we have chosen to delete a bunch of tiles out of our path.
		} else if (a_CSelected.Lit) {
			// Selecting a lit tile cuts the path back to that tile, which stays lit and becomes
			// the current tile. Selecting the current tile removes nothing.
			while (CurrentTile != a_CSelected) {
				CurrentTile.Lit = false;
				s_CInstance.m_CPath.Remove(CurrentTile);
			}
			// The next colour is recomputed from the new end tile's colour.
			s_CInstance.NextColour = ((int)CurrentTile.TileColour + 1) % Enum.GetValues(typeof(ColourMazeTile.ColourMazeTileColour)).Length;
		}
		// The emitter moves and the sound plays only if the selected tile ended up lit. A rejected
		// tile changes nothing.
		if (a_CSelected.Lit) {
			s_CInstance.SelectedEmitter.transform.position = new Vector3(a_CSelected.transform.position.x, a_CSelected.transform.position.y, s_CInstance.SelectedEmitter.transform.position.z);
			if (s_CInstance.SelectedSound != null) {
				AudioManager.PlaySFX(s_CInstance.SelectedSound);
			}
		}
	}

    public override bool CanBeActive
    {
        get
        {
            return base.CanBeActive && GetComponent<MetaState>().State == Level.States.ZoomedIn;
        }
    }
    protected override void Update()
    {
        if (CanBeActive)
        {
            if (!Active)
            {
                Active = true;
                UpdateLit();
            }
        }
        else
        {
            if (Active)
            {
                // On deactivation the path is turned off, because CanBeActive is already false; it
                // is relit on the next activation.
                UpdateLit();
            }
            Active = false;
        }
        base.Update();
    }

    private void UpdateLit()
    {
        foreach (ColourMazeTile tile in m_CPath)
        {
            tile.Lit = CanBeActive;
        }
        SelectedEmitter.emit = CanBeActive;
    }
}
