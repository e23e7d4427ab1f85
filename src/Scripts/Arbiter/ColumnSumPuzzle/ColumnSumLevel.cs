using UnityEngine;

/// <summary>
/// Storage class for levels in the column sum puzzle.
/// </summary>
[System.Serializable]
public class ColumnSumLevel
{
	/// <summary>
	/// Counts horizontally across the puzzle board.  Indicates
	/// what sum the digits need to add up to in each column.
	/// </summary>
    public int[] Totals;
}
