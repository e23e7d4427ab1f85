/*
 * Traces light across a grid of rotatable pieces, drawing beam sprites between turns. Awake builds
 * the board from the serialized rows, Start restores saved rotations and subscribes to the mirror
 * variables, and each state change redraws or clears the light. Every redraw saves the rotations
 * to a string, and the beam entering a stage's goal cell advances to the next stage until all
 * stages are done.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Activity/Light Reflection/Puzzle")]
public class LightReflectionPuzzle : Puzzle, IStateListener {

	public float PieceWidth;
	public float PieceHeight;

	public LightReflectionRow[] Row;

	public AudioClip RotationSound;
	public float RotateTime;

	public LightReflectionStage[] Stages;

	public StateInt CurrentStageVar;

	public StateString PuzzleStateVar;

	public StateBool[] MirrorVars;
	
	public float BeamWidth;

	// directions are UP, RIGHT, DOWN, LEFT
	// corresponding to {0, 1, 2, 3}
	// these accessors use the above indices to simplify directional logic
	private static Vector3[] s_vCardinalDirections = { Vector3.up, Vector3.right, Vector3.down, Vector3.left };
	/// <summary>
	/// Column and row steps per direction index; for example, right adds one column (1 gives +1, 0)
	/// and down adds one row (2 gives 0, +1).
	/// </summary>
	private static int[] s_nHorizontalMovement = { 0, 1, 0, -1 };
	private static int[] s_nVerticalMovement = { -1, 0, 1, 0 };

	/// <summary>
	/// Indexed [row, column]; cells with no piece stay null and are skipped by tracing, saving and
	/// light removal.
	/// </summary>
	private LightReflectionPiece[,] m_CBoard;
	private List<Sprite> m_CBeam;

	private bool m_bTransition;

	private static LightReflectionPuzzle s_CInstance;
	public static LightReflectionPuzzle Instance { get { return s_CInstance; } }

	private void Awake() {

		#region singleton enforcement
		if (s_CInstance) {
			Debug.LogError("More than one instance of LightReflectionPuzzle");
		}
		else {           
			s_CInstance = this;
		}
		#endregion

		m_bTransition = false;
		m_CBeam = new List<Sprite>();

		// initialize the array of pieces based on the given pieces in Rows
		int l_nMaxRowLength = 0;
		foreach (LightReflectionRow row in Row) {
			if (row.Col.Length > l_nMaxRowLength)
				l_nMaxRowLength = row.Col.Length;
		}

		// The board is as wide as the longest row, so shorter rows leave their trailing cells
		// null.
		m_CBoard = new LightReflectionPiece[Row.Length, l_nMaxRowLength];
		
		for (int l_nRow = 0; l_nRow < Row.Length; l_nRow++) {
			for (int l_nCol = 0; l_nCol < Row[l_nRow].Col.Length; l_nCol++) {
				if (Row[l_nRow].Col[l_nCol] != null && Row[l_nRow].Col[l_nCol].PiecePrefab != null) {
					// Each piece sits one PieceWidth per column and one PieceHeight per row from
					// this object, turned -90 degrees about z per StartRotation step.
					m_CBoard[l_nRow, l_nCol] = Instantiate(Row[l_nRow].Col[l_nCol].PiecePrefab,
						new Vector3(transform.position.x + l_nCol * PieceWidth, transform.position.y + l_nRow * PieceHeight, transform.position.z),
						Quaternion.Euler(0, 0, -90f * Row[l_nRow].Col[l_nCol].StartRotation)) as LightReflectionPiece;
					// manually set the starting direction to avoid over-animating the transition
					m_CBoard[l_nRow, l_nCol].Direction = Row[l_nRow].Col[l_nCol].StartRotation;
				}
			}
		}
	}

	protected override void Start() {
		base.Start();
		
		// Saved rotations are applied before the first OnStateChange, so the first trace uses them
		// instead of the prefab start rotations.
		if (PuzzleStateVar.Value != string.Empty)
			LoadLevelState();

		foreach(StateBool mirror in MirrorVars) {
			StateManager.Subscribe(mirror, this);
		}

		OnStateChange();
	}

	protected void OnDestroy() {
		foreach(StateBool mirror in MirrorVars) {
			StateManager.Unsubscribe(mirror, this);
		}
	}
	
	public void OnStateChange() {
		if (CanBeActive) {
			if (!Active) {
				Active = true;
			}
			UpdateLight();
		}
		else {
			Active = false;
			RemoveLight();
		}
	}

	private Vector3 GetTileCenter(int X, int Y) {
		// X is the column and Y the row; the centre is moved 5 units toward negative z so beams
		// sit at a different depth from the pieces.
		return new Vector3(transform.position.x + PieceWidth * X, transform.position.y + PieceHeight * Y, transform.position.z - 5);
	}

	public void UpdateLight() {
		RemoveLight();

		if (Active) {
			DrawLight();
		}
	}

	public void RemoveLight() {
		foreach (Sprite beam in m_CBeam) {
			DestroyImmediate(beam.gameObject);
		}
		m_CBeam.Clear();
		
		foreach (LightReflectionPiece piece in m_CBoard) {
			if (piece != null)
				piece.RemoveLight();
		}
	}

	public void DrawLight() {
		SaveLevelState();

		// set the coordinates we're currently examining
		int l_nCurrentCol = Stages[CurrentStageVar.Value].StartCol, l_nCurrentRow = Stages[CurrentStageVar.Value].StartRow;

		// send light from the start piece and determine the resulting direction
		int l_nCurrentDirection = m_CBoard[l_nCurrentRow, l_nCurrentCol].InputLightFrom(-1, Stages[CurrentStageVar.Value].ReflectPrefab);

		// a start piece that sends no light (one that is turning) lights nothing further
		if (l_nCurrentDirection < 0)
			return;

		// The first beam starts one piece width from the start cell's centre, in the direction the
		// start piece sends light.
		Vector3 l_vOldBeamStart = GetTileCenter(l_nCurrentCol, l_nCurrentRow) + s_vCardinalDirections[l_nCurrentDirection] * m_CBoard[l_nCurrentRow, l_nCurrentCol].PieceWidth;

		// loop until (a) the direction returned is negative, or (b) the new position is outside the bounds of the array
		while (l_nCurrentDirection >= 0) {
			// adjust the position
			l_nCurrentCol += s_nHorizontalMovement[l_nCurrentDirection];
			l_nCurrentRow += s_nVerticalMovement[l_nCurrentDirection];

			// if the position is out of bounds, draw a beam to the edge and stop
			if (l_nCurrentCol < 0 || l_nCurrentRow < 0 || l_nCurrentCol > m_CBoard.GetUpperBound(1) || l_nCurrentRow > m_CBoard.GetUpperBound(0)) {
				// Leaving the board draws a 400-unit beam outward; even directions (up and down)
				// get the vertical beam rotation.
				Vector3 l_vBeamEnd = l_vOldBeamStart + 400 * s_vCardinalDirections[l_nCurrentDirection];
				DrawBeam(l_vOldBeamStart, l_vBeamEnd, l_nCurrentDirection % 2 == 0);
				break;
			}

			// if there is no piece in the location, move on
			if (m_CBoard[l_nCurrentRow, l_nCurrentCol] == null)
				continue;

			int l_nOldDirection = l_nCurrentDirection;
			// The piece returns the direction light leaves it in; a negative value ends the trace.
			l_nCurrentDirection = m_CBoard[l_nCurrentRow, l_nCurrentCol].InputLightFrom(l_nCurrentDirection, Stages[CurrentStageVar.Value].ReflectPrefab);
			
			// Reaching the goal cell starts NextStage, but tracing still continues through that
			// piece in this call.
			if (l_nCurrentCol == Stages[CurrentStageVar.Value].GoalCol && l_nCurrentRow == Stages[CurrentStageVar.Value].GoalRow) {
				StartCoroutine(NextStage());
			}
			
			if (l_nCurrentDirection != l_nOldDirection) {
				// Beams are only cut where the direction changes; the segment ends a full piece
				// width short of the centre when the light stops, or one lens thickness short when
				// it turns.
				Vector3 l_vBeamEnd = GetTileCenter(l_nCurrentCol, l_nCurrentRow) - s_vCardinalDirections[l_nOldDirection] * (l_nCurrentDirection == -1 ? m_CBoard[l_nCurrentRow, l_nCurrentCol].PieceWidth : m_CBoard[l_nCurrentRow, l_nCurrentCol].LensThickness);
				DrawBeam(l_vOldBeamStart, l_vBeamEnd, l_nOldDirection % 2 == 0);

				if (l_nCurrentDirection != -1) {
					l_vOldBeamStart = GetTileCenter(l_nCurrentCol, l_nCurrentRow) + s_vCardinalDirections[l_nCurrentDirection] * m_CBoard[l_nCurrentRow, l_nCurrentCol].LensThickness;
				}
			}
		}
	}

	private System.Collections.IEnumerator NextStage() {
		// Transition stays true until the stage's OnComplete queue and the following completion or
		// redraw have finished.
		m_bTransition = true;

		if (Stages[CurrentStageVar.Value].OnComplete != null)
			yield return Stages[CurrentStageVar.Value].OnComplete.StartActionQueue();
		CurrentStageVar.Value++;

		if (CurrentStageVar.Value >= Stages.Length)
			yield return StartCoroutine(OnCompleted());
		else
			UpdateLight();
		
		m_bTransition = false;
	}

	public bool Transition { get { return m_bTransition; } }

	private void DrawBeam(Vector3 a_vStart, Vector3 a_vEnd, bool a_bVertical) {
		float l_fBeamLength = Vector3.Distance(a_vStart, a_vEnd);
		Sprite l_CSprite = Instantiate(Stages[CurrentStageVar.Value].LightPrefab, (a_vStart + a_vEnd) * 0.5f, a_bVertical ? Quaternion.Euler(0, 0, 90) : Quaternion.identity) as Sprite;
		// The sprite is stretched along x so its UV width spans the beam length, with BeamWidth as
		// its y scale.
		l_CSprite.transform.localScale = new Vector3(l_fBeamLength / l_CSprite.m_spriteUV.size.x, BeamWidth, 1.0f);

		m_CBeam.Add(l_CSprite);
	}
	
	protected void LoadLevelState() {
		string l_sState = PuzzleStateVar.Value;

		// The string holds one character per cell in row-major order; with a width of 4, character
		// 6 maps to row 1, column 2.
		int l_nBoardWidth = m_CBoard.GetUpperBound(1) + 1;

		for (int l_nChar = 0; l_nChar < l_sState.Length; l_nChar++) {
			if (m_CBoard[l_nChar / l_nBoardWidth, l_nChar % l_nBoardWidth] != null) {
				m_CBoard[l_nChar / l_nBoardWidth, l_nChar % l_nBoardWidth].Direction = int.Parse(l_sState.Substring(l_nChar, 1));
				m_CBoard[l_nChar / l_nBoardWidth, l_nChar % l_nBoardWidth].transform.eulerAngles = new Vector3(0, 0, -90f * m_CBoard[l_nChar / l_nBoardWidth, l_nChar % l_nBoardWidth].Direction);
			}
		}
	}

	protected void SaveLevelState() {
		string l_sCurrentState = string.Empty;

		for (int l_nRow = 0; l_nRow <= m_CBoard.GetUpperBound(0); l_nRow++) {
			for (int l_nCol = 0; l_nCol <= m_CBoard.GetUpperBound(1); l_nCol++) {
				// Empty cells write a space so later characters keep their positions; each piece
				// writes its Direction.
				l_sCurrentState += m_CBoard[l_nRow, l_nCol] == null ? " " : m_CBoard[l_nRow, l_nCol].Direction.ToString();
			}
		}
		
		PuzzleStateVar.Value = l_sCurrentState;
	}

	public override bool CanBeActive {
		get { 
			// Any assigned mirror variable that is false makes the puzzle inactive; null entries
			// are ignored.
			foreach (StateBool mirror in MirrorVars) {
				if (mirror != null && !mirror.Value)
					return false;
			}
			return Layer.IsActiveLayer(gameObject);
		}
	}
}

[System.Serializable]
public class LightReflectionRow {
	public LightReflectionInstance[] Col;
}

[System.Serializable]
public class LightReflectionInstance {
	public LightReflectionPiece PiecePrefab;
	public int StartRotation;
}

[System.Serializable]
public class LightReflectionStage {
	public int StartRow;
	public int StartCol;
	public int GoalRow;
	public int GoalCol;
	public Sprite LightPrefab;
	public GameObject ReflectPrefab;
	public ActionQueue OnComplete;
}
