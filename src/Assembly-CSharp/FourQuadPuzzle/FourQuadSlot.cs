/*
 * Reports a slot as complete only when it holds a piece whose type equals the slot's goal type.
 */
using UnityEngine;

public class FourQuadSlot : MonoBehaviour
{
	public FourQuadPieceType GoalType;
	public FourQuadPiece CurrentPiece;
	
	public bool IsComplete
	{
		get
		{
			return CurrentPiece != null && CurrentPiece.Type == GoalType;
		}
	}
}
