using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Swap puzzle solved when every tile's Position equals its index in Tiles. Only one instance is
/// expected, because tiles report clicks through the static SelectedTile.
/// </summary>
[AddComponentMenu("Activity/Tile Swap/Puzzle")]
public class TileSwapPuzzle : Puzzle
{
    public TileSwapTile[] Tiles; // Array holding all TileSwapTile objects, in the order they should appear
    
    // State variables
    public StateString PositionsVar; // Holds the positions of the tiles, 2 characters per tile
    
    public AudioClip SwapSound; // Sound to play when a tile swaps position
    public float SwapTime; // Time to takes a tile to swap position

    // Selected tile indicator
    public Sprite Selected; // Reference to the selected indicator
    public float SelectedOffset; // Offset of the selected sprite from the puzzle tile when a tile is selected
    public float SelectedFadeTime; // Time it takes for the selected sprite to fade in and out
    
    public StateBool CompleteVar; // State variable for completely solving the puzzle
    
    public StateBool[] ActiveVars; // State variables for enabling this tile swap puzzle
    
    public string DefaultPosition; // Default string to use when starting a game for the first time
    
    int          m_nSelectedIndex; // Index of the currently selected tile (-1 if no tile is selected)
    SpriteUV     m_CSelectedUV; // Sprite UV that is represented by the selected sprite
    int          m_swapsOngoing; // How many tiles are currently in the process of swapping
    
    static TileSwapPuzzle s_CInstance; // Static reference to the only instance of the tile swap puzzle
    
    void Awake()
    {
        // Check for multiple TileSwapPuzzle instances
        if (s_CInstance != null)
            Debug.LogWarning("Multiple instances of TileSwapPuzzle");
        else
            s_CInstance = this;
    }
    
    protected override void Start()
    {
        base.Start();
        
        // Set the state variable to a default position if it was not set correctly
        if (PositionsVar.Value == null || PositionsVar.Value.Length != Tiles.Length * 2)
            PositionsVar.Value = DefaultPosition;
        
        // Set nothing selected
        m_nSelectedIndex = -1;
        
        // The scene positions of the tiles in Tiles order define the slots. All of them are
        // captured before any tile moves, because the next loop relocates tiles.
        Vector3[] l_vStartPositions = new Vector3[Tiles.Length];
        
        // Set tile indices and positions
        for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
        {
            Tiles[l_nI].Index = l_nI;
            l_vStartPositions[l_nI] = Tiles[l_nI].transform.position;
            // Each tile's slot is a two-digit decimal pair. For example, "0100" puts tile 0 in
            // slot 1 and tile 1 in slot 0. Only the length is checked above, so a non-digit pair
            // makes Int32.Parse throw.
            Tiles[l_nI].Position = Int32.Parse(PositionsVar.Value.Substring(l_nI * 2, 2));
        }
        
        // Move tiles to current positions
        for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
            Tiles[l_nI].transform.position = l_vStartPositions[Tiles[l_nI].Position];
        
        // Store the sprite UV and initialize the indicator to show nothing
        m_CSelectedUV = Selected.m_spriteUV;
        // A null UV hides the indicator. The stored UV is what it fades back to on selection.
        Selected.SetSpriteUV(null);
    }
    
    /// <summary>
    /// Called with a tile index. A first call selects that tile. A different index then swaps the
    /// two tiles, and the same index deselects. Out-of-range indices leave the selection unchanged.
    /// </summary>
    public static void SelectedTile(int a_nIndex)
    {
        // Check for a valid instance
        if (s_CInstance == null)
        {
            Debug.LogWarning("No instance of TileSwapPuzzle exists");
            return;
        }
        
        // Do not accept any input while the puzzle is complete
        if (s_CInstance.CompleteVar.Value)
            return;
        
        // Check for a valid index
        if (a_nIndex < 0 || a_nIndex >= s_CInstance.Tiles.Length)
            Debug.LogWarning("TileSwapTile index out of range");
        
        // No tile is selected
        else if (s_CInstance.m_nSelectedIndex == -1)
        {
            // Indicate the tile is selected
            s_CInstance.m_nSelectedIndex = a_nIndex;
            
            // Move the selected tile back and
            // Move the selection indicator to the selected tile
            s_CInstance.Tiles[a_nIndex].transform.position += Vector3.forward * -1000f;
            // While selected, the tile sits 1000 units along -z. Deselecting (120) and Swap (146)
            // both undo this offset, so every exit path must remove it.
            s_CInstance.Selected.transform.position = s_CInstance.Tiles[a_nIndex].transform.position + Vector3.forward * s_CInstance.SelectedOffset;
            s_CInstance.Selected.FadeToSpriteUV(s_CInstance.m_CSelectedUV, s_CInstance.SelectedFadeTime);
        }
        
        // Another tile is selected
        else if (a_nIndex != s_CInstance.m_nSelectedIndex)
        {
            // Indicate that both tiles have been selected, and swap the tiles
            s_CInstance.Selected.FadeToSpriteUV(null, s_CInstance.SelectedFadeTime);
            // The selected tile must be the first argument, because Swap removes the -1000 offset
            // from its first tile only.
            s_CInstance.StartCoroutine(s_CInstance.Swap(s_CInstance.Tiles[s_CInstance.m_nSelectedIndex], s_CInstance.Tiles[a_nIndex]));
            
            // No tile is now selected
            s_CInstance.m_nSelectedIndex = -1;
        }
        
        // The selected tile is selected
        else
        {
            // No tile is now selected
            s_CInstance.m_nSelectedIndex = -1;
            s_CInstance.Selected.FadeToSpriteUV(null, s_CInstance.SelectedFadeTime);
            s_CInstance.Tiles[a_nIndex].transform.position += Vector3.forward * 1000f;
        }
    }
    
    // Swaps the positions of the specified tiles
    IEnumerator Swap(TileSwapTile a_CTile1, TileSwapTile a_CTile2)
    {
        // Play sound
        if (SwapSound != null)
            AudioManager.PlaySFX(SwapSound);
        
        // Saving positions and the completion check wait until this count drops to zero, and Skip
        // refuses while it is non-zero.
        m_swapsOngoing++;
        
        // Flag the tiles as ignoring input
        GameObject l_CObj = a_CTile1.gameObject;
        // Both tiles take the layer derived from the first tile, so neither accepts clicks
        // mid-swap.
        int l_nLayer = Layer.GetIgnore(a_CTile1.gameObject);
        a_CTile2.gameObject.layer = l_nLayer;
        l_CObj.layer = l_nLayer;
        
        // Update the exchanged positions
        int l_nTemp = a_CTile1.Position;
        // Positions are exchanged at once rather than after the animation. The saved string is
        // still only written once no swaps remain.
        a_CTile1.Position = a_CTile2.Position;
        a_CTile2.Position = l_nTemp;
        
        // Store the end positions
        Vector3 l_vTile1Goal = a_CTile2.transform.position;
        // The +1000 cancels the selection offset that the first tile carries.
        Vector3 l_vTile2Goal = a_CTile1.transform.position + Vector3.forward * 1000f;
        
        // Move the tiles to the middle
        a_CTile2.transform.position += Vector3.forward * -1000f;
        // The second tile is pushed to the first tile's depth before the midpoint is taken, so a
        // half turn about z through the midpoint exchanges them in one plane.
        Vector3 l_vMidpoint = 0.5f * (a_CTile1.transform.position + a_CTile2.transform.position);
        for (float l_fTime = 0f; l_fTime < SwapTime; l_fTime += Time.deltaTime)
        {
            // Rotate the tiles around the midpoint over the exchange time
            a_CTile1.transform.RotateAround(l_vMidpoint, Vector3.forward, 180f / SwapTime * Time.deltaTime);
            a_CTile2.transform.RotateAround(l_vMidpoint, Vector3.forward, 180f / SwapTime * Time.deltaTime);
            
            // The previous action also rotated the tiles
            a_CTile1.transform.rotation = Quaternion.identity;
            a_CTile2.transform.rotation = Quaternion.identity;
            
            yield return 0;
        }
        
        // Make sure the tiles are at their final positions
        a_CTile1.transform.position = l_vTile1Goal;
        a_CTile2.transform.position = l_vTile2Goal;
        a_CTile1.GetComponent<Sprite>().AlignToScreen();
        a_CTile2.GetComponent<Sprite>().AlignToScreen();
        
        // Flag the tiles as accepting input
        l_CObj = a_CTile1.gameObject;
        l_nLayer = Layer.GetDefault(a_CTile1.gameObject);
        a_CTile2.gameObject.layer = l_nLayer;
        l_CObj.layer = l_nLayer;
        
        m_swapsOngoing--;
        // Check if this was the last swap ongoing
        if (m_swapsOngoing == 0)
        {
            // Update state variable position values
            PositionsVar.Value = string.Empty;
            // Two digits per tile, matching the parse in Start. For example, positions 3,0,1,2
            // give "03000102". Slots above 99 would not fit.
            for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
                PositionsVar.Value += Tiles[l_nI].Position.ToString("00");
            
            // Check if swapping was completed
            CheckComplete();
        }
    }
    
    /// <summary>
    /// Completion needs every tile's Position to equal its index.
    /// </summary>
    void CheckComplete()
    {
            // Check if all tiles are in their proper positions
            for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
                if (Tiles[l_nI].Position != l_nI)
                    return;
            
            // Start completed coroutine
            StartCoroutine(OnCompleted());
    }

    /// <summary>
    /// Finish the puzzle instantly by placing every tile in its home slot.
    /// </summary>
    public override void Skip()
    {
        // Do not skip while tiles are ongoing swapping
        if (m_swapsOngoing != 0)
            return;

        // Deselect selected tile
        if (m_nSelectedIndex != -1)
        {
            // The selection offset must be removed before goal positions are read, or the selected
            // slot's goal would keep the -1000 z shift.
            Tiles[m_nSelectedIndex].transform.position += Vector3.forward * 1000f;
            m_nSelectedIndex = -1;
            Selected.SetSpriteUV(null);
        }

        // Calculate goal positions of each tile
        Vector3[] l_vGoalPositions = new Vector3[Tiles.Length];
        // Each goal is indexed by slot, taken from the tile currently standing there.
        for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
            l_vGoalPositions[Tiles[l_nI].Position] = Tiles[l_nI].transform.position;

        // Move tiles to their goal positions and save them there
        PositionsVar.Value = string.Empty;
        for (int l_nI = 0; l_nI < Tiles.Length; l_nI++)
        {
            Tiles[l_nI].transform.position = l_vGoalPositions[l_nI];
            Tiles[l_nI].Position = l_nI;
            PositionsVar.Value += l_nI.ToString("00");
        }

        // Play code for skipping the activity
        base.Skip();
    }
    
    /// <summary>
    /// Null entries in ActiveVars are ignored. A null CompleteVar never blocks activation.
    /// </summary>
    public override bool CanBeActive
    {
        get
        {
            // Check if any of the specified state variables are false
            for (int l_nI = 0; l_nI < ActiveVars.Length; l_nI++)
                if (ActiveVars[l_nI] != null && !ActiveVars[l_nI].Value)
                    return false;
            
            // Or if this puzzle is completed
            return (CompleteVar == null || !CompleteVar.Value);
        }
    }
    
    // Code run every frame
    protected override void Update()
    {
        // Update active status according to whether the puzzle can be active
        if (CanBeActive)
        { // This puzzle can be active
            // Active is only set when it changes to true, but it is cleared every frame while the
            // puzzle cannot be active.
            if (!Active) Active = true;
        }
        else
        { // This puzzle cannot be active
            Active = false;
        }
        
        base.Update();
    }
}
