using UnityEngine;

[AddComponentMenu("Activity/Moon Phase/Piece")]
public class MoonPhasePiece : MonoBehaviour {
	public int ID;

	public int Slot { get; set; }

	public bool InCentre { get; set; }

	// Set to the start state in Awake
	private void Awake() {
		InCentre = false;
		Slot = -1;
	}

	// Check if the piece is in its correct slot (not in the centre)
	public bool Solved {
		get {
			return !InCentre && Slot == ID;
		}
	}
	
	// Shift the puzzle when clicked
	public void OnInputDown() {
		MoonPhasePuzzle.ShiftPiece(this);
	}
}
