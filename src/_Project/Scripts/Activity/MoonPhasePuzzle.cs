using UnityEngine;
using System.Collections;

/// <summary>
/// The moon phase puzzle is unlocked in the circus. It consists of a ring of slots, a set of puzzle pieces and an
/// inner ring that holds these in place.
/// Each piece can either sit in one of the slots in the inner ring or in one of the slots in the
/// external ring (which is visible to the player). The player can turn each of the pieces in a clockwise direction
/// by tapping on one of the pieces when it is inside the inner ring.
/// </summary>
[AddComponentMenu("Activity/Moon Phase/Puzzle")]
public class MoonPhasePuzzle : Puzzle
{
	/// <summary>
	/// Start reads each saved slot back from a single character, so slot numbers restored from the
	/// state are 0 to 9.
	/// </summary>
	public int 			Slots;
	public float 		InternalRadius;
	public float 		ExternalRadius;
	public float 		InternalTryRadius;
	public float 		ExternalTryRadius;
	public float 		AdjacentTryRadius;
	public float 		TurnTime;
	public float 		ShiftTime;
	public float 		FailedTime;
	/// <summary>
	/// Two characters per piece, starting at index ID * 2: the slot number, then '1' if the piece
	/// is in the inner ring or '0' if not. So piece IDs must run from 0 to Pieces.Length - 1.
	/// </summary>
	public StateString	StateVar;
	public MoonPhasePiece[] 	Pieces = null;
	public AudioClip 	TurnSound;
	public AudioClip	ShiftSound;
	public AudioClip 	FailedSound;
	
	bool 				m_bEnabled;				// Used to control the components of the puzzle are enabled
	
	static MoonPhasePuzzle      s_CInstance;		// The singleton instance

	void Awake()
	{
		if (s_CInstance == null)
			s_CInstance = this;
		else
			Debug.LogError("More than one instance of MoonPhasePuzzle");
		m_bEnabled = true;
	}

	protected override void Start()
	{
		base.Start();
		
		if (StateVar != null)
		{
			// A state of exactly the expected length is treated as a saved layout. Any other
			// length starts a new random layout.
			if (StateVar.Value.Length == Pieces.Length * 2)
			{
				foreach(MoonPhasePiece CPiece in Pieces)
				{
					CPiece.Slot = int.Parse(StateVar.Value.Substring(CPiece.ID * 2, 1));
					CPiece.InCentre = StateVar.Value.Substring(CPiece.ID * 2 + 1, 1) != "0";
					Vector2 vLocation = GetLocation(CPiece);
					CPiece.transform.position = new Vector3(vLocation.x, vLocation.y, CPiece.transform.position.z);
				}
			}
			else
			{
				while (StateVar.Value.Length < Pieces.Length * 2) StateVar.Value += "00";
				// After padding with "00", every missing flag reads as the outer ring. The draw
				// retries until it finds a slot with no outer-ring piece. Pieces not yet placed
				// still count at their current Slot.
				foreach(MoonPhasePiece CPiece in Pieces)
				{
					int nSlot;
					do
					{
						nSlot = Random.Range(0, Slots);
					} while(SlotOccupied(nSlot, false));
	
					CPiece.Slot = nSlot;
					ReplaceAt(CPiece.ID * 2, CPiece.Slot.ToString());
				
					Vector2 vLocation = GetLocation(CPiece);
					CPiece.transform.position = new Vector3(vLocation.x, vLocation.y, CPiece.transform.position.z);
				}
			}
		}
	}
	
	/// <summary>
	/// Replaces the characters of StateVar starting at a_nIndex with a_strValue.
	/// The new string is recombined and set back to StateVar.
	/// </summary>
	/// <param name="a_nIndex">The index to replace.</param>
	/// <param name="a_strValue">The substitute string.</param>
	void ReplaceAt(int a_nIndex, string a_strValue)
	{
		if (StateVar != null)
		{
			// a_nIndex + a_strValue.Length must not exceed the current length, or Substring
			// throws. Replacing one character with one keeps the length unchanged.
			StateVar.Value = StateVar.Value.Substring(0, a_nIndex) + a_strValue + StateVar.Value.Substring(a_nIndex + a_strValue.Length);
		}
	}
	
	public void OnInputDown()
	{
		if (m_bEnabled)
		{
			if (TurnSound != null)
			{
				AudioManager.PlaySFX(TurnSound);
			}
			foreach(MoonPhasePiece CPiece in Pieces)
			{
				if (CPiece.InCentre)
				{
					Vector2 vFrom = GetLocation(CPiece);
					// All inner pieces advance one slot together and wrap around: with Slots 8,
					// slot 7 becomes 0.
					CPiece.Slot = (CPiece.Slot + 1) % Slots;
					ReplaceAt(CPiece.ID * 2, CPiece.Slot.ToString());
				
					// Only the first of these moves finds input enabled. So only that move turns
					// input back on and checks for completion.
					StartCoroutine(MovePiece(CPiece, vFrom, GetLocation(CPiece), TurnTime));
				}
			}
		}
	}
	
	/// <summary>
	/// Determines whether a slot in the specified ring (either the internal or external ring) if occupied. 
	/// </summary>
	/// <param name="a_nSlot">The slot to check.</param>
	/// <param name="a_bInCentre">Indicates whether the internal or external ring should be checked.</param>
	bool SlotOccupied(int a_nSlot, bool a_bInCentre)
	{
		foreach(MoonPhasePiece CPiece in Pieces)
		{
			if (CPiece.Slot == a_nSlot && CPiece.InCentre == a_bInCentre) return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Determines whether either of the adjacent slots to the specified slot in the internal ring are occupied.
	/// </summary>
	/// <param name="a_nSlot">The slot to check on either side.</param>
	/// <param name="a_bInCentre">Indicates whether the internal or external ring should be checked.</param>
	bool AdjacentCentreSlotOccupied(int a_nSlot, bool a_bInCentre)
	{
		foreach(MoonPhasePiece CPiece in Pieces)
		{
			if (CPiece.InCentre)
			{
				// Adding Slots before subtracting keeps the modulo non-negative: with Slots 8, the
				// neighbours of slot 0 are 1 and 7. An inner piece next to the slot blocks the
				// shift whichever way the piece is moving.
				if ((a_nSlot + 1) % Slots == CPiece.Slot || (a_nSlot + Slots - 1) % Slots == CPiece.Slot) return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Calculates the (x, y) position of a puzzle piece.
	/// </summary>
	/// <returns>The location.</returns>
	/// <param name="a_CPiece">The puzzle piece to position.</param>
	Vector2 GetLocation(MoonPhasePiece a_CPiece)
	{
		// Slot 0 lies along +x from the puzzle's position, and each slot adds 2π/Slots. With Slots
		// 8, slot 2 is at π/2, on +y.
		return GetLocation(Mathf.PI * 2 / Slots * a_CPiece.Slot, a_CPiece.InCentre ? InternalRadius : ExternalRadius);
	}
	
	/// <summary>
	/// Computes the position of a puzzle piece at a given angle and distance from the centre of the puzzle.
	/// </summary>
	/// <returns>The location.</returns>
	/// <param name="a_fAngle">The angle (in radians) of the puzzle piece.</param>
	/// <param name="a_fRadius">The distance (in Unity units) from the centre of the puzzle.</param>
	Vector2 GetLocation(float a_fAngle, float a_fRadius)
	{
		return new Vector2(transform.position.x + a_fRadius * Mathf.Cos(a_fAngle), transform.position.y + a_fRadius * Mathf.Sin(a_fAngle));
	}
	
	public static void ShiftPiece(MoonPhasePiece a_CPiece)
	{
		// Ignored while a move is running, because MovePiece clears m_bEnabled until that move
		// ends.
		if (s_CInstance.m_bEnabled)
		{
			// If a piece is already in the target slot, trying to shift this piece has no effect.
			if (s_CInstance.SlotOccupied(a_CPiece.Slot, !a_CPiece.InCentre))
			{
				s_CInstance.StartCoroutine(s_CInstance.TryPiece(a_CPiece, a_CPiece.InCentre ?
					s_CInstance.InternalTryRadius : s_CInstance.ExternalTryRadius));
			}
			// Shifting a piece on the outside so that it is next to a piece on the inside has no effect as well
			else if (s_CInstance.AdjacentCentreSlotOccupied(a_CPiece.Slot, !a_CPiece.InCentre))
			{
				s_CInstance.StartCoroutine(s_CInstance.TryPiece(a_CPiece, s_CInstance.AdjacentTryRadius));
			}
			// If the piece can be shifted, set its state variable and move it to its target position
			else
			{
				if (s_CInstance.ShiftSound != null)
				{
					AudioManager.PlaySFX(s_CInstance.ShiftSound);
				}
				Vector2 vFrom = s_CInstance.GetLocation(a_CPiece);
				a_CPiece.InCentre = !a_CPiece.InCentre;
				s_CInstance.ReplaceAt(a_CPiece.ID * 2 + 1, a_CPiece.InCentre ? "1" : "0");
			
				s_CInstance.StartCoroutine(s_CInstance.MovePiece(a_CPiece, vFrom, s_CInstance.GetLocation(a_CPiece), s_CInstance.ShiftTime));
			}
		}
	}
	
	IEnumerator TryPiece(MoonPhasePiece a_CPiece, float a_fRadius)
	{
		if (s_CInstance.FailedSound != null)
		{
			AudioManager.PlaySFX(s_CInstance.FailedSound);
		}
		Vector2 l_vOrigin = s_CInstance.GetLocation(a_CPiece);
		// Same angle as the piece's slot with only the radius changed, so the nudge runs straight
		// along the piece's spoke.
		Vector2 l_vMidpoint = s_CInstance.GetLocation(Mathf.PI * 2 / Slots * a_CPiece.Slot, a_fRadius);
		
		// A piece that can't be shifted is pushed out slightly, then back in; this indicates this to the player
		yield return StartCoroutine(MovePiece(a_CPiece, l_vOrigin, l_vMidpoint, FailedTime));
		yield return StartCoroutine(MovePiece(a_CPiece, l_vMidpoint, l_vOrigin, FailedTime));
	}
	
	/// <summary>
	/// Slides puzzle pieces from their previous location to their new position.
	/// </summary>
	/// <returns>Coroutine implementation.</returns>
	/// <param name="a_CPiece">The puzzle piece to move.</param>
	/// <param name="a_vFrom">The position from which to move the puzzle piece.</param>
	/// <param name="a_vTo">The position to move the puzzle piece.</param>
	/// <param name="a_fTime">The amount of time (in seconds) to take to move the puzzle piece from one position to
	/// another.</param>
	IEnumerator MovePiece(MoonPhasePiece a_CPiece, Vector2 a_vFrom, Vector2 a_vTo, float a_fTime)
	{
		// A move started while input is already off is a follower. It must not re-enable input or
		// run CheckCompleted; that is left to the move that disabled input, or to OnSkip.
		bool l_bSkipping = !m_bEnabled;
		
		m_bEnabled = false;
		// With a time of zero or less the loop never runs and the piece snaps straight to its
		// target.
		for (float t = 0; t < a_fTime; t += Time.deltaTime)
		{
			a_CPiece.transform.position = new Vector3(Mathf.SmoothStep(a_vFrom.x, a_vTo.x, t / a_fTime), Mathf.SmoothStep(a_vFrom.y, a_vTo.y, t / a_fTime), a_CPiece.transform.position.z);
			yield return 1;
		}
		a_CPiece.transform.position = new Vector3(a_vTo.x, a_vTo.y, a_CPiece.transform.position.z);
		if (!l_bSkipping)
		{
			m_bEnabled = true;
			CheckCompleted();
		}
	}
	
	/// <summary>
	/// Checks to see if all the puzzle pieces are set into their correct slots.
	/// </summary>
	void CheckCompleted()
	{
		foreach(MoonPhasePiece CPiece in Pieces)
		{
			if (!CPiece.Solved) return;
		}
		
		// Input and Active are cleared before OnCompleted so that no further turn or shift lands
		// on the solved puzzle.
		m_bEnabled = false;
		Active = false;
		StartCoroutine(OnCompleted());
		return;
	}
	
	public override void Skip()
	{
		// Skipping only works while no move is running. The lockout added here is released in
		// OnSkip after the moves have had their time.
		if (m_bEnabled)
		{
			m_bEnabled = false;
			Active = false;
			SkippableLockout.Add();
			StartCoroutine(OnSkip(ShiftTime));
		}
	}
	
	IEnumerator OnSkip(float a_fTime)
	{
		// Set before the moves start so that every MovePiece is a follower. None of them
		// re-enables input or calls CheckCompleted, and OnCompleted is started once, below.
		m_bEnabled = false;
		foreach(MoonPhasePiece CPiece in Pieces)
		{
			Vector2 vFrom = GetLocation(CPiece);
			// Each piece is sent to the outer slot numbered by its own ID.
			CPiece.Slot = CPiece.ID;
			CPiece.InCentre = false;
			
			StartCoroutine(MovePiece(CPiece, vFrom, GetLocation(CPiece), a_fTime));
		}
		yield return new WaitForSeconds(a_fTime);
		SkippableLockout.Subtract();
		StartCoroutine(OnCompleted());
	}



	#region Puzzle state overrides

	/// <summary>
	/// Whether the game is currently in a state where the puzzle can become active.
	/// </summary>
	public override bool CanBeActive
	{
		get
		{
			return Layer.IsActiveLayer(gameObject) && GetComponent<MetaState>().State == Level.States.ZoomedIn;
		}
	}

	/// <summary>
	/// When update is called, check the game for whether the puzzle can be active.
	/// </summary>
	protected override void Update()
	{
		if (CanBeActive)
		{
			if (!Active)
			{
				Active = true;
			}
		}
		else
		{
			Active = false;
		}

		base.Update();
	}
	#endregion
}
