using UnityEngine;

[AddComponentMenu("Activity/Tile Swap/Tile")]
public class TileSwapTile : MonoBehaviour
{
    public int Index { get; set; } // Index of this tile among all tiles in the puzzle
    public int Position { get; set; } // Current position of this tile
    
    // Tells the puzzle that this tile was selected
    public void OnInputDown()
    {
        TileSwapPuzzle.SelectedTile(Index);
    }
}
