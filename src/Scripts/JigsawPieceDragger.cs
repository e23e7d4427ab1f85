/*
 * Ends a jigsaw drag by notifying the child pieces, releasing them, then having ParentPuzzle sort
 * and save.
 */
using UnityEngine;

[RequireComponent(typeof(Draggable))]
[AddComponentMenu("Activity/Jigsaw/Dragging Manager")]
public class JigsawPieceDragger : MonoBehaviour {

	public JigsawPuzzle ParentPuzzle { get; set; }

	public void OnDragEnded() {
		// Runs before DetachChildren, since GetComponentsInChildren would no longer find the
		// pieces afterwards.
		foreach (JigsawPiece piece in GetComponentsInChildren<JigsawPiece>()) {
			piece.OnDragEnded();
		}

		transform.DetachChildren();
		ParentPuzzle.SortPieces();
		ParentPuzzle.SaveState();
	}
}
