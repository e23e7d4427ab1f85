/*
 * A typed puzzle piece whose MoveTo coroutine slides it linearly to a destination over
 * FourQuadPuzzle's move time.
 */
using UnityEngine;
using System.Collections;

public class FourQuadPiece : MonoBehaviour
{
	public FourQuadPieceType Type;
	
	public IEnumerator MoveTo(Vector3 a_vDestination)
	{
		Vector3 l_vOriginalPosition = transform.position;
		for (float t = 0; t < FourQuadPuzzle.GetMoveTime(); t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(l_vOriginalPosition, a_vDestination, t / FourQuadPuzzle.GetMoveTime());
			yield return 1;
		}
		// The loop stops short of the full time, so the piece is set exactly on the destination
		// here. A zero move time snaps it at once.
		transform.position = a_vDestination;
	}
}
