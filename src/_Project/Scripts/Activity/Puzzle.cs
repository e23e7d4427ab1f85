using UnityEngine;

/// <summary>
/// The base element of all puzzles - Puzzles are activities which manage a state and typically switch to some other
/// form of behaviour when complete.
/// Classes derived from Puzzle will implement the logic required to control the state of a particular puzzle.
/// </summary>
[AddComponentMenu("Activity/Puzzle")]
public abstract class Puzzle : PuzzleBase
{
	public PopupMessage             m_helpPopup = null;


	#region Puzzle state overrides

	/// <summary>
	/// Indicates whether the Puzzle is currently the active one.
	/// </summary>
	public override bool Active
	{
		get { return m_activePuzzle == this; }
		set
		{
			if (value)
			{
				m_activePuzzle = this;
				HintStatus.RegisteredHintUser = this;	/* Hint system works on puzzles */
                PuzzleHelp.RegisteredPuzzle = this;
            }
            else
			{
				if (m_activePuzzle == this)
                {
					m_activePuzzle = null;
                }

                if (PuzzleHelp.RegisteredPuzzle == this)
                {
                    PuzzleHelp.RegisteredPuzzle = null;
                }
				
				if (HintStatus.RegisteredHintUser == this)
				{
					HintStatus.RegisteredHintUser = null;
				}
			}
		}
	}

    /// <summary>
    /// Returns if this puzzle has help.
    /// </summary>
    public override bool HelpAvailable
    {
        get { return m_helpPopup != null; }
    }

    /// <summary>
    /// Activates the help for this puzzle.
    /// </summary>
    public override void OnHelpRequest()
    {
        PopupMessageDisplay.ShowMessage(m_helpPopup);
    }
	
	/// <summary>
	/// For this kind of puzzle, the cost of skipping is how long it takes to do the puzzle unassisted
	/// </summary>
	protected override void Update()
	{
		if (Active)
        {
			m_timePassed += Time.deltaTime / HintStatus.SkipTimeMultiplier;
        }
	}
	#endregion
}
