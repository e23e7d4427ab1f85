using UnityEngine;

/// <summary>
/// A single tile on the colour maze puzzle board.
/// </summary>
public class ColourMazeTile : MonoBehaviour
{
	
	public enum ColourMazeTileColour{
		Red = 0,
		Yellow = 1,
		Blue = 2
	};

    /// <summary>
    /// Whether the tile is lit.
    /// </summary>
    private bool m_bLit;

	/// <summary>
	/// emitter which is enabled when the tile is lit.
	/// </summary>
	public ParticleEmitter LitEmitter;
	
	/// <summary>
	/// One of ColourMazeTileColour, indicating the colour of the tile.
	/// </summary>
	public ColourMazeTileColour TileColour;

	/// <summary>
	/// Whether the tile is lit.  Setting this property changes the emitter.
	/// </summary>
	public bool Lit {
		get {
            return m_bLit;
        }
		set {
            m_bLit = value;
            LitEmitter.emit = value;
        }
    }

	/// <summary>
	/// Row in puzzle board.
	/// </summary>
	public int Row { get; set; }
	
	/// <summary>
	/// Column in puzzle board.
	/// </summary>
	public int Column { get; set; }
	
	/// <summary>
	/// Delegates to ColourMazePuzzle's logic.
	/// </summary>
	public void OnInputDown()
	{
		ColourMazePuzzle.SelectedTile(this);
	}
}
