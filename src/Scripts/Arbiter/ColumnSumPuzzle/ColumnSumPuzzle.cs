using System.Collections;
using UnityEngine;

/// <summary>
/// Driver for the column sum puzzle.
/// </summary>
[AddComponentMenu("Activity/Column Sum/Puzzle")]
public class ColumnSumPuzzle : Puzzle
{
	/// <summary>
	/// First singleton instance.  Only one of these puzzles should
	/// be visible and active at a time.
	/// </summary>
	protected static ColumnSumPuzzle s_CInstance;

	/// <summary>
	/// How long a digit takes to animate between its previous location
	/// and a new established position.
	/// </summary>
    public float SwapTime;
	
	/// <summary>
	/// noise played when digits change position.
	/// </summary>
    public AudioClip SwapSound;
	
	/// <summary>
	/// Array of possible y-coordinates that any digit can be at.
	/// </summary>
    public float[] Rows;
	
	/// <summary>
	/// Array of possible x-coordinates that any digit can be at.
	/// </summary>
    public float[] Columns;
	
	/// <summary>
	/// Prefab to use for digit representation on the board.
	/// </summary>
    public ColumnSumDigit DigitPrefab;
	
	/// <summary>
	/// Prefab to use for total sum representation on the board.
	/// </summary>
    public ColumnSumDigit TotalPrefab;

	/// <summary>
	/// Information about game levels.
	/// </summary>
    public ColumnSumLevel[] Levels;
	
	/// <summary>
	/// How high above the digits go.
	/// </summary>
    public float TotalRow;
	
	/// <summary>
	/// How far in depth the digits go.
	/// </summary>
    public float Depth;
	
	/// <summary>
	/// Action queues to execute between completions of different
	/// game levels.
	/// </summary>
	public ActionQueue[] ActionQueueBetweenLevels;

	/// <summary>
	/// how long to pause between when column sum goal digits disappear and when
	/// new goal digits reappear.
	/// </summary>
	public float TotalsReappearDelay;
	
	/// <summary>
	/// how long to pause between when puzzle completion has been
	/// achieved and when the goal digits disappear.  This grants
	/// the player time to stare at the correct solution, and
	/// enjoy their sense of accomplishment.
	/// </summary>
    public float TotalsDisappearDelay;

	/// <summary>
	/// Variable to store the player's current level (number of levels solved).
	/// </summary>
	public StateInt LevelVar;
	
	/// <summary>
	/// Variable to store the positions of the digits after the player
	/// has moved them.
	/// </summary>
    public StateString PositionsVar;

	/// <summary>
	/// Index of currently-selected digit.  This gets updated by callbacks
	/// in the digits.
	/// </summary>
	private int m_nSelectedIndex;
	
	/// <summary>
	/// Array of digits that are on the board.
	/// </summary>
	private ColumnSumDigit[] m_CDigits;

	/// <summary>
	/// Array of sum targets.  Updated when the player completes levels.
	/// </summary>
	private ColumnSumDigit[] m_CTotals;

	/// <summary>
	/// Whether the shown totals have been met and counted; cleared when the next level's totals show.
	/// </summary>
	private bool m_bLevelSolved;

	/// <summary>
	/// Singleton instance establishment.  Construct puzzle numbers.
	/// </summary>
	private void Awake()
	{
		// Only the first instance registers and builds digits. Later instances only log a warning.
		if (s_CInstance != null) {
			Debug.LogWarning("An instance of ColumnSumPuzzle already exists");
		} else {
			s_CInstance = this;
			m_nSelectedIndex = -1;
			// There is one digit per cell, with values 1..Rows*Columns. With 3 columns, row 1 and
			// column 2 give index 5 and value 6.
			m_CDigits = new ColumnSumDigit[Rows.Length * Columns.Length];
			for (int row = 0; row < Rows.Length; row++) {
				for (int column = 0; column < Columns.Length; column++) {
					int index = row * Columns.Length + column;
					m_CDigits[index] = Instantiate(DigitPrefab, Vector3.zero, Quaternion.identity) as ColumnSumDigit;
					m_CDigits[index].Value = index + 1; // The digits are one-indexed
					// The saved string holds two characters per digit, row then column, in index
					// order. Each is parsed as one character, so rows and columns must each stay
					// below 10.
					if (PositionsVar.Value == null || PositionsVar.Value.Length == 0) {
						m_CDigits[index].Row = row;
						m_CDigits[index].Column = column;
					} else {
						// This code is a little funky, since I'm parsing numbers of rows and columns from a single string.
						m_CDigits[index].Row = int.Parse(PositionsVar.Value.Substring(index * 2, 1));
						m_CDigits[index].Column = int.Parse(PositionsVar.Value.Substring(index * 2 + 1, 1));
					}
					m_CDigits[index].transform.position = new Vector3(Columns[m_CDigits[index].Column],
					                                        		  Rows[m_CDigits[index].Row],
					                                        		  Depth);
				}
			}
			m_CTotals = new ColumnSumDigit[Columns.Length];
			for (int column = 0; column < Columns.Length; column++) {
				m_CTotals[column] = Instantiate(TotalPrefab, new Vector3(Columns[column], TotalRow, Depth), Quaternion.identity) as ColumnSumDigit;
				// LevelVar.Value must be a valid index into Levels, and each level's Totals needs
				// one entry per column.
				m_CTotals[column].Value = Levels[LevelVar.Value].Totals[column];
			}
		}
	}

	/// <summary>
	/// Call InitialCheck during startup.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		StartCoroutine(InitialCheck());
	}
	
	/// <summary>
	/// Deselect all the digits during startup.  Gets called after
	/// one frame.
	/// </summary>
	/// <returns>The after one frame wait.</returns>
	private IEnumerator InitialCheck() {
		// Yielding a plain value waits one frame, letting the instantiated digits finish starting
		// before they are deselected.
		yield return 1;
		foreach (ColumnSumDigit digit in m_CDigits) {
			digit.Deselect();
		}
		// A restored board that already meets the totals advances the level right away.
		CheckComplete();
	}

	/// <summary>
	/// Selects and swaps digits.  If no instance of the puzzle
	/// exists, then nothing happens.
	/// </summary>
	/// <param name="a_nValue">Number of the digit that was selected.</param>
	public static void SelectedDigit(int a_nValue)
	{
		// First pick selects, a different second pick swaps, and the same pick again deselects.
		int index = a_nValue - 1; // The digits are 1-indexed
		if (s_CInstance == null) {
			Debug.LogWarning("No instance of ColumnSumPuzzle exists");
		} else if (index < 0 || index >= s_CInstance.m_CDigits.Length) {
			Debug.LogWarning("ColumnSumDigit index out of range");
		} else if (s_CInstance.m_nSelectedIndex == -1) {
			s_CInstance.m_nSelectedIndex = index;
			s_CInstance.m_CDigits[index].Select();
		} else if (index != s_CInstance.m_nSelectedIndex) {
			s_CInstance.m_CDigits[s_CInstance.m_nSelectedIndex].Deselect();
			s_CInstance.StartCoroutine(s_CInstance.Swap(s_CInstance.m_CDigits[s_CInstance.m_nSelectedIndex], s_CInstance.m_CDigits[index]));
			// Selection is cleared at once, while the swap still animates.
			s_CInstance.m_nSelectedIndex = -1;
		} else {
			s_CInstance.m_nSelectedIndex = -1;
			s_CInstance.m_CDigits[index].Deselect();
		}
	}
	
	/// <summary>
	/// Swaps two digits.  Animates their positions until they arrive at their destinations.
	/// </summary>
	/// <param name="a_CDigit1">The first digit to move.</param>
	/// <param name="a_CDigit2">The second digit to move.</param>
	/// <returns>Null.</returns>
	private IEnumerator Swap(ColumnSumDigit a_CDigit1, ColumnSumDigit a_CDigit2) {
		if (SwapSound != null) {
			AudioManager.PlaySFX(SwapSound);
		}
		// Row and Column are exchanged before the animation, so later swaps and checks see the new
		// layout even mid-animation.
		int previousValue = a_CDigit1.Row;
		a_CDigit1.Row = a_CDigit2.Row;
		a_CDigit2.Row = previousValue;
		previousValue = a_CDigit1.Column;
		a_CDigit1.Column = a_CDigit2.Column;
		a_CDigit2.Column = previousValue;
		// The target positions are captured before the digits are pushed off their plane.
		Vector3 digit1Goal = a_CDigit2.transform.position;
		Vector3 digit2Goal = a_CDigit1.transform.position;
		// Both digits are moved 1000 units along -z during the animation. The goal positions
		// restore the original z.
		a_CDigit1.transform.position += Vector3.forward * -1000.0f;
		a_CDigit2.transform.position += Vector3.forward * -1000.0f;
		// Turning both about their midpoint by 180 degrees in total exchanges them. A SwapTime of
		// 0.5 gives 360 degrees per second.
		Vector3 midpoint = 0.5f * (a_CDigit1.transform.position + a_CDigit2.transform.position);
		float time = 0;
		while (time < SwapTime) {
			a_CDigit1.transform.RotateAround(midpoint, Vector3.forward, (180.0f / SwapTime) * Time.deltaTime);
			a_CDigit2.transform.RotateAround(midpoint, Vector3.forward, (180.0f / SwapTime) * Time.deltaTime);
			// RotateAround also rotates the digits themselves, so their rotation is reset to keep
			// them upright.
			a_CDigit1.transform.rotation = Quaternion.identity;
			a_CDigit2.transform.rotation = Quaternion.identity;
			yield return 1;
			time += Time.deltaTime;
		}
		// The final snap corrects any overshoot from the last frame's step.
		a_CDigit1.transform.position = digit1Goal;
		a_CDigit2.transform.position = digit2Goal;
		// The whole string is rebuilt in the same two-characters-per-digit format that Awake
		// parses.
		PositionsVar.Value = string.Empty;
		for (int index = 0; index < m_CDigits.Length; index++) {
			PositionsVar.Value += m_CDigits[index].Row.ToString() + m_CDigits[index].Column.ToString();
		}
		CheckComplete();
	}
	
	/// <summary>
	/// See if the puzzle is completed.  First, tally up the correct numbers,
	/// and check against the goal labels.  If the entire goal is achieved,
	/// progress the puzzle or finish it.
	/// </summary>
	public void CheckComplete()
	{
		int[] totals = new int[m_CTotals.Length];
		foreach (ColumnSumDigit digit in m_CDigits) {
			// Each digit's Column must be below the number of totals.
			totals[digit.Column] += digit.Value;
		}
		bool complete = true;
		for (int index = 0; index < totals.Length; index++) {
			if (totals[index] == m_CTotals[index].Value) {
				m_CTotals[index].Select();
			} else {
				m_CTotals[index].Deselect();
				complete = false;
			}
		}
		// The flag stops one level from being counted twice while NextLevel waits, since every
		// swap calls this method.
		if (complete && !m_bLevelSolved) {
			m_bLevelSolved = true;
			// Progress is stored at once, before the delays in NextLevel.
			LevelVar.Value++;
			if (LevelVar.Value >= Levels.Length) {
				// completed!
				StartCoroutine(OnCompleted());
			} else {
				StartCoroutine(NextLevel());
			}
		}
	}
	
	/// <summary>
	/// Progress to the next level.  Set the goals to -1
	/// (no number), wait the disappear delay, set the goals
	/// to the next level values, and then wait the reappear
	/// delay.
	/// </summary>
	/// <returns>Null.</returns>
	public IEnumerator NextLevel()
	{
		// After solving level n (LevelVar now n), queue n-1 runs, if there is one. It is started
		// without waiting, so it runs alongside the delays.
		if( ActionQueueBetweenLevels.Length >= LevelVar.Value &&
			ActionQueueBetweenLevels[LevelVar.Value-1] != null )
		{
			ActionQueueBetweenLevels[LevelVar.Value-1].StartActionQueue();
		}
		yield return new WaitForSeconds(TotalsDisappearDelay);
		for (int index = 0; index < m_CTotals.Length; index++) {
			// Column sums are never negative, so -1 can never match and the totals show as unmet.
			m_CTotals[index].Value = -1;
			m_CTotals[index].Deselect();
		}
		yield return new WaitForSeconds(TotalsReappearDelay);
		for (int index = 0; index < m_CTotals.Length; index++) {
			m_CTotals[index].Value = Levels[LevelVar.Value].Totals[index];
		}
		// Cleared only once the new totals are shown. The recheck then catches a board that
		// already satisfies the next level.
		m_bLevelSolved = false;
		CheckComplete();
	}
}
