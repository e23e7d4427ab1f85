/*
 * A key that, when pressed while FourQuadPuzzle is enabled, shifts every piece one slot forward
 * around Slots, wraps the last piece to slot 0 and animates each piece to its new slot.
 */
using UnityEngine;

public class FourQuadKey : MonoBehaviour
{
	public FourQuadSlot[] Slots;
	
	public void OnInputDown()
	{
		if (FourQuadPuzzle.IsEnabled())
		{
			GetComponent<Animation>().Play();
			
			// The last piece is saved first because the loop overwrites it: with 4 slots, A B C D
			// becomes D A B C.
			FourQuadPiece l_CLastPiece = Slots[Slots.Length-1].CurrentPiece;
			for (int i = Slots.Length-1; i > 0; i--)
			{
				Slots[i].CurrentPiece = Slots[i-1].CurrentPiece;
				StartCoroutine(Slots[i].CurrentPiece.MoveTo(Slots[i].transform.position));
			}
			Slots[0].CurrentPiece = l_CLastPiece;
			StartCoroutine(l_CLastPiece.MoveTo(Slots[0].transform.position));
			StartCoroutine(FourQuadPuzzle.OnMoving());
			
			if (FourQuadPuzzle.GetMoveSound() != null)
			{ AudioManager.PlaySFX(FourQuadPuzzle.GetMoveSound()); }
		}
	}
}
